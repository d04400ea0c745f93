#region Using Statements
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using WaveEngine.Common;
using WaveEngine.Common.IO;
using WaveEngine.Common.Graphics;
#endregion

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// Storage class.
    /// </summary>
    public sealed class Storage : Service
    {
        /// <summary>
        /// IO implementation.
        /// </summary>
        private IIOManager io;

        /// <summary>
        /// The known types types.
        /// </summary>
        private IEnumerable<Type> knownTypes;

        /// <summary>
        /// The read serialization.
        /// </summary>
        private Func<Type, Stream, object> reader;

        /// <summary>
        /// The write serialization.
        /// </summary>
        private Action<Type, Stream, object> writer;

        /// <summary>
        /// Initializes a new instance of the <see cref="Storage"/> class.
        /// </summary>
        /// <param name="io">A i/o manager implementation.</param>
        internal Storage(IIOManager io)
        {
            // Every storage and content operation goes through this manager, so it is required up
            // front.
            if (io == null)
            {
                throw new ArgumentNullException("io");
            }

            this.io = io;
        }

        /// <summary>
        /// Sets the known types used in the service.
        /// </summary>
        /// <param name="types">An IEnumerable collection of System.Type objects.</param>
        public void SetKnownTypes(IEnumerable<Type> types)
        {
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }

            // Only the reference is kept. A serializer is built on every read and write, so the
            // types take effect on the next call.
            this.knownTypes = types;
        }

        /// <summary>
        /// Delete an object from the Storage with the type name format as the file name.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        public void Delete<T>()
        {
            // The file name is the type's short Name without its namespace, so two types with the
            // same Name share one file.
            this.Delete(typeof(T).Name);
        }

        /// <summary>
        /// Delete an object from the Storage.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        public void Delete(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            this.io.DeleteStorageFile(fileName);
        }

        /// <summary>
        /// Checkes the existance of an object in the Storage by the type name format.
        /// </summary>
        /// <typeparam name="T"> The object type.</typeparam>
        public bool Exists<T>()
        {
            return this.Exists(typeof(T).Name);
        }

        /// <summary>
        /// Checkes the existance of a object in the Storage.
        /// </summary>
        /// <param name="path">The name of the object's file.</param>
        /// <returns>True if the file exists, false otherwise.</returns>
        public bool Exists(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            return this.io.ExistsStorageFile(path);
        }

        /// <summary>
        /// Open the content file in read-only mode.
        /// </summary>
        /// <param name="path">The file to open.</param>
        /// <returns>Returns a Stream object for reading.</returns>
        public Stream OpenContentFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            return this.io.OpenContentFile(path);
        }

        /// <summary>
        /// Determines if a file exists in the content folder.
        /// </summary>
        /// <param name="path">The relative path of the file.</param>
        /// <returns>True if the file exists, false otherwise.</returns>
        public bool ExistsContentFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            return this.io.ExistsContentFile(path);
        }

        /// <summary>
        /// Determines if a file exists in the storage.
        /// </summary>
        /// <param name="path">The relative path of the file.</param>
        /// <returns>True if the file exists, false otherwise.</returns>
        public bool ExistsStorageFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            return this.io.ExistsStorageFile(path);
        }

        /// <summary>
        /// Creates a Stream for writing to a file in the storage.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <returns>A writable Stream.</returns>
        public Stream CreateStorageFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            return this.io.CreateStorageFile(path);
        }

        /// <summary>
        /// Opens a Stream for reading to a file in the storage.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <param name="mode">The file mode.</param>
        /// <returns>A readable Stream.</returns>
        public Stream OpenStorageFile(string path, WaveEngine.Common.IO.FileMode mode)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            return this.io.OpenStorageFile(path, mode);
        }

        /// <summary>
        /// Opens a Stream for reading to a file in the storage.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <param name="mode">The file mode.</param>
        /// <param name="access">The file access.</param>
        /// <returns>A readable Stream.</returns>
        public Stream OpenStorageFile(string path, WaveEngine.Common.IO.FileMode mode, WaveEngine.Common.IO.FileAccess access)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            return this.io.OpenStorageFile(path, mode, access);
        }

        /// <summary>
        /// Deletes a file from the storage.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        public void DeleteStorageFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            this.io.DeleteStorageFile(path);
        }

        /// <summary>
        /// Moves a file in the storage.
        /// </summary>
        /// <param name="oldPath">The old path.</param>
        /// <param name="newPath">The new path.</param>
        public void MoveStorageFile(string oldPath, string newPath)
        {
            if (string.IsNullOrEmpty(oldPath))
            {
                throw new ArgumentNullException("oldPath");
            }

            if (string.IsNullOrEmpty(newPath))
            {
                throw new ArgumentNullException("newPath");
            }

            this.io.MoveStorageFile(oldPath, newPath);
        }

        /// <summary>
        /// Creates a directory in the storage.
        /// </summary>
        /// <param name="directoryName">The directory name.</param>
        public void CreateStorageDirectory(string directoryName)
        {
            this.io.CreateDirectory(directoryName);
        }

        /// <summary>
        /// Reads an object from the Storage, using the type name as a key.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        /// <returns>The object stored in the persistent storage.</returns>
        public T Read<T>()
        {
            // This uses the same key as Write<T>(), so a value saved with Write<T>() is read back
            // with the same T.
            return this.Read<T>(typeof(T).Name);
        }

        /// <summary>
        /// Reads an object from the Storage.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        /// <param name="fileName">The name of the file.</param>
        /// <returns>The object stored in the persistent storage.</returns>
        public T Read<T>(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // The using block disposes the stream even if deserialization throws.
            using (Stream stream = this.io.OpenStorageFile(fileName, WaveEngine.Common.IO.FileMode.Open, WaveEngine.Common.IO.FileAccess.Read))
            {
                // The reader is assigned in Initialize, so the service must be initialized before
                // any Read.
                return (T)this.reader(typeof(T), stream);
            }
        }

        /// <summary>
        /// Reads an object from the content folder.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        /// <param name="fileName">The name of the file.</param>
        /// <returns>The object stored in the content file.</returns>
        public T ReadFromContent<T>(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // Content files are only read here. Nothing in this class writes to them.
            using (Stream stream = this.io.OpenContentFile(fileName))
            {
                return (T)this.reader(typeof(T), stream);
            }
        }

        /// <summary>
        /// Writes an object from the Storage, using the type name as a key.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="value">The object to save.</param>
        public void Write<T>(T value)
        {
            // The file is named after T, and T is the data contract root, so Read<T>() reads it
            // back.
            this.Write<T>(typeof(T).Name, value);
        }

        /// <summary>
        /// Writes an object in the Storage.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="value">The object to save.</param>
        public void Write<T>(string fileName, T value)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // The stream is disposed once the object is written, which closes the file before
            // Write returns.
            using (Stream stream = this.io.CreateStorageFile(fileName))
            {
                // T, not the runtime type, sets the root contract, so Read<T> reads it back. A
                // derived instance needs its runtime type in the known types.
                this.writer(typeof(T), stream, value);
            }
        }

        /// <summary>
        /// Save an image to the device's picture library.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        public void SavePictureToLibrary(string fileName)
        {
            this.io.SavePictureToLibrary(fileName);
        }

        /// <summary>
        /// Moves a file from sourceFile to destinationFile. 
        /// </summary>
        /// <param name="sourceFile">The storage source folder path to move.</param>
        /// <param name="destinationFile">The storage destination folder path.</param>
        public void Move(string sourceFile, string destinationFile)
        {
            this.io.MoveStorageFile(sourceFile, destinationFile);
        }

        /// <summary>
        /// Initializes the service.
        /// </summary>
        protected override void Initialize()
        {
            // A new DataContractSerializer is built per call and takes whatever knownTypes holds
            // at that moment. Null is passed if SetKnownTypes was never called.
            this.reader = (t, s) => new DataContractSerializer(t, this.knownTypes).ReadObject(s);
            this.writer = (t, s, o) => new DataContractSerializer(t, this.knownTypes).WriteObject(s, o);
        }
    }
}
