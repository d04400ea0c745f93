// Stands in for Xamarin.Android's Android.Content.Res.AssetManager: opens the files packaged with the
// app, here the files under the assets folder the app's context was created with.
using System.IO;

namespace Android.Content.Res
{
    /// <summary>Access to the app's assets.</summary>
    public class AssetManager
    {
        private string folder;

        /// <summary>Initializes a new instance of the <see cref="AssetManager"/> class over a folder.</summary>
        public AssetManager(string folder)
        {
            this.folder = folder;
        }

        /// <summary>Opens an asset for reading; throws FileNotFoundException if there is none.</summary>
        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(this.folder, fileName));
        }

        /// <summary>Opens an asset as a region of a file; throws FileNotFoundException if there is none.</summary>
        public AssetFileDescriptor OpenFd(string fileName)
        {
            var file = new FileInfo(Path.Combine(this.folder, fileName));
            return new AssetFileDescriptor(new Java.IO.FileDescriptor(file.FullName), 0, file.Length);
        }
    }
}
