// Stands in for Xamarin.Android's Java.IO.File: a path in the device's file system.
using System.IO;
using System.Linq;

namespace Java.IO
{
    /// <summary>A file or folder path.</summary>
    public class File
    {
        /// <summary>Initializes a new instance of the <see cref="File"/> class.</summary>
        public File(string path)
        {
            this.Path = path;
        }

        /// <summary>Gets the path.</summary>
        public string Path { get; private set; }

        /// <summary>Gets the last part of the path.</summary>
        public string Name
        {
            get { return System.IO.Path.GetFileName(this.Path); }
        }

        /// <summary>Gets a value indicating whether the path is a folder.</summary>
        public bool IsDirectory
        {
            get { return Directory.Exists(this.Path); }
        }

        /// <summary>Lists a folder's entries.</summary>
        public File[] ListFiles()
        {
            return Directory.GetFileSystemEntries(this.Path).Select(entry => new File(entry)).ToArray();
        }
    }
}
