namespace WaveEngine.Adapter.IO
{
    using global::System;
    using global::System.IO;
    using global::System.IO.IsolatedStorage;
    using WaveEngine.Common.IO;

    /// <summary>
    /// IO Manager class.
    /// </summary>
    public class IOManager : IIOManager
    {
        /// <summary>
        /// The adapter.
        /// </summary>
        private Adapter adapter;
        /// <summary>
        /// All storage operations work inside this per-application isolated store.
        /// </summary>
        private IsolatedStorageFile storageFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="IOManager" /> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public IOManager(Adapter adapter)
        {
            this.adapter = adapter;
            this.storageFile = IsolatedStorageFile.GetUserStoreForApplication();
        }

        /// <summary>
        /// Gets a Stream of a file from content.
        /// </summary>
        /// <param name="path">The file path.</param>
        /// <returns>
        /// Stream of file.
        /// </returns>
        public Stream OpenContentFile(string path)
        {
            // Content files are opened from the application's bundled assets.
            return this.adapter.Context.Assets.Open(path);
        }

        /// <summary>
        /// Determines whether the content file exists.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>
        ///   <c>true</c> if the content file exists; otherwise, <c>false</c>.
        /// </returns>
        public bool ExistsContentFile(string path)
        {
            // The bundled assets have no existence query, so the asset is opened as
            // OpenContentFile does.
            try
            {
                this.adapter.Context.Assets.Open(path).Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a file of storage.
        /// </summary>
        /// <param name="path">The file path.</param>
        /// <returns>
        /// Stream of file.
        /// </returns>
        public Stream CreateStorageFile(string path)
        {
            return this.storageFile.CreateFile(path);
        }

        /// <summary>
        /// Gets a Stream of a file of storage.
        /// </summary>
        /// <param name="path">The file path.</param>
        /// <param name="mode">The file mode.</param>
        /// <returns>
        /// Stream of file.
        /// </returns>
        public Stream OpenStorageFile(string path, WaveEngine.Common.IO.FileMode mode)
        {
            // The engine's file mode and access values are passed straight to the isolated store.
            return this.storageFile.OpenFile(path, (global::System.IO.FileMode)mode);
        }

        /// <summary>
        /// Gets Stream of a file of storage.
        /// </summary>
        /// <param name="path">The file path.</param>
        /// <param name="mode">The file mode.</param>
        /// <param name="access">The file access.</param>
        /// <returns>
        /// Stream of file.
        /// </returns>
        public Stream OpenStorageFile(string path, WaveEngine.Common.IO.FileMode mode, WaveEngine.Common.IO.FileAccess access)
        {
            return this.storageFile.OpenFile(path, (global::System.IO.FileMode)mode, (global::System.IO.FileAccess)access);
        }

        /// <summary>
        /// Deletes a file of storage.
        /// </summary>
        /// <param name="path">The file path.</param>
        public void DeleteStorageFile(string path)
        {
            this.storageFile.DeleteFile(path);
        }

        /// <summary>
        /// Determines whether exists a file of storage.
        /// </summary>
        /// <param name="path">The file path.</param>
        /// <returns>
        /// true if exists a file of storage; otherwise, false.
        /// </returns>
        public bool StorageFileExists(string path)
        {
            return this.storageFile.FileExists(path);
        }

        /// <summary>
        /// Gets the names of all the files in the file of storage.
        /// </summary>
        /// <param name="searchPattern">Search pattern.</param>
        /// <returns>
        /// An array of the names of the files.
        /// </returns>
        public string[] GetFileNames(string searchPattern)
        {
            return this.storageFile.GetFileNames(searchPattern);
        }

        /// <summary>
        /// Creates a directory of storage.
        /// </summary>
        /// <param name="directoryName">Name of the directory.</param>
        public void CreateDirectory(string directoryName)
        {
            this.storageFile.CreateDirectory(directoryName);
        }

        /// <summary>
        /// Deletes a directory of storage.
        /// </summary>
        /// <param name="directoryName">Name of the directory.</param>
        public void DeleteDirectory(string directoryName)
        {
            this.storageFile.DeleteDirectory(directoryName);
        }

        /// <summary>
        /// Determines whether exists a directory of storage.
        /// </summary>
        /// <param name="directoryName">Name of the directory.</param>
        /// <returns>
        /// true if exists a directory of storage; otherwise, false.
        /// </returns>
        public bool DirectoryExists(string directoryName)
        {
            return this.storageFile.DirectoryExists(directoryName);
        }

        /// <summary>
        /// Gets the names of all the directories in the file of storage.
        /// </summary>
        /// <param name="searchPattern">Search pattern.</param>
        /// <returns>
        /// An array of the names of the directories.
        /// </returns>
        public string[] GetDirectoryNames(string searchPattern)
        {
            return this.storageFile.GetDirectoryNames(searchPattern);
        }

        /// <summary>
        /// Moves a file of storage.
        /// </summary>
        /// <param name="oldPath">Old path of the file.</param>
        /// <param name="newPath">New path of the file.</param>
        public void MoveStorageFile(string oldPath, string newPath)
        {
            this.storageFile.MoveFile(oldPath, newPath);
        }

        /// <summary>
        /// Returns a value indicating whether the specified file exists of the Storage.
        /// </summary>
        /// <param name="path">The file to check.</param>
        /// <returns>true if the caller has the required permissions and path contains the name of an existing file; otherwise, false.</returns>
        public bool ExistsStorageFile(string path)
        {
            // This behaves the same as StorageFileExists.
            return this.storageFile.FileExists(path);
        }

        /// <summary>
        /// Returns the creation time of the specified file.
        /// </summary>
        /// <param name="path">The file.</param>
        /// <returns>
        /// A DateTimeOffset structure set to the creation date and time for the specified file. This value is expressed in local time.
        /// </returns>
        public DateTimeOffset GetCreationTime(string path)
        {
            return this.storageFile.GetCreationTime(path);
        }

        /// <summary>
        /// Save a Picture from a specified pathTo the picture library.
        /// </summary>
        /// <param name="path">Relative storage path to save.</param>
        public void SavePictureToLibrary(string path)
        {
        }

        /// <summary>
        /// Save a Picture from a specified Stream to the picture library.
        /// </summary>
        /// <param name="fileName">Name of the file to save.</param>
        /// <param name="fileStream">File fileStream to save.</param>
        public void SavePictureToLibrary(string fileName, global::System.IO.Stream fileStream)
        {
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Nothing is released here; the call only skips finalization.
            GC.SuppressFinalize(this);
        }
    }
}
