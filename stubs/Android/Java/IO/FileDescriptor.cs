// Stands in for Xamarin.Android's Java.IO.FileDescriptor: an open file handed to the media stand-ins,
// which read it by its path.
namespace Java.IO
{
    /// <summary>An open file.</summary>
    public class FileDescriptor
    {
        /// <summary>Initializes a new instance of the <see cref="FileDescriptor"/> class for a file path.</summary>
        public FileDescriptor(string path)
        {
            this.Path = path;
        }

        /// <summary>Gets the file's path.</summary>
        public string Path { get; private set; }
    }
}
