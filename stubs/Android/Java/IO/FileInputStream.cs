// Stands in for Xamarin.Android's Java.IO.FileInputStream: a file opened for reading.
namespace Java.IO
{
    /// <summary>A file opened for reading.</summary>
    public class FileInputStream
    {
        private long length;

        /// <summary>Initializes a new instance of the <see cref="FileInputStream"/> class; throws FileNotFoundException if there is no such file.</summary>
        public FileInputStream(string name)
        {
            this.length = new System.IO.FileInfo(name).Length;
            this.FD = new FileDescriptor(name);
        }

        /// <summary>Gets the file's descriptor.</summary>
        public FileDescriptor FD { get; private set; }

        /// <summary>Gets the bytes that can still be read: all of them, as nothing is read.</summary>
        public int Available()
        {
            return (int)this.length;
        }
    }
}
