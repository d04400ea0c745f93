using System.IO;

namespace WaveEngine.Common.IO
{
    /// <summary>
    /// Reads the application's content files and manages its storage files.
    /// </summary>
    public interface IIOManager
    {
        /// <summary>
        /// Opens a content file for reading.
        /// </summary>
        Stream OpenContentFile(string path);

        /// <summary>
        /// Tells whether a content file exists.
        /// </summary>
        bool ExistsContentFile(string path);

        /// <summary>
        /// Creates, or overwrites, a storage file.
        /// </summary>
        Stream CreateStorageFile(string path);

        /// <summary>
        /// Opens a storage file.
        /// </summary>
        Stream OpenStorageFile(string path, FileMode mode);

        /// <summary>
        /// Opens a storage file with the given access.
        /// </summary>
        Stream OpenStorageFile(string path, FileMode mode, FileAccess access);

        /// <summary>
        /// Deletes a storage file.
        /// </summary>
        void DeleteStorageFile(string path);

        /// <summary>
        /// Tells whether a storage file exists.
        /// </summary>
        bool ExistsStorageFile(string path);

        /// <summary>
        /// Moves a storage file.
        /// </summary>
        void MoveStorageFile(string oldPath, string newPath);

        /// <summary>
        /// Creates a storage directory.
        /// </summary>
        void CreateDirectory(string directoryName);

        /// <summary>
        /// Copies a storage picture into the device's picture library.
        /// </summary>
        void SavePictureToLibrary(string path);
    }
}
