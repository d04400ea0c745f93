// Stands in for Xamarin.Android's Android.Content.Res.AssetFileDescriptor: an asset as a region of a file.
namespace Android.Content.Res
{
    /// <summary>An asset's file and the region of it the asset takes.</summary>
    public class AssetFileDescriptor
    {
        /// <summary>Initializes a new instance of the <see cref="AssetFileDescriptor"/> class.</summary>
        public AssetFileDescriptor(Java.IO.FileDescriptor fileDescriptor, long startOffset, long length)
        {
            this.FileDescriptor = fileDescriptor;
            this.StartOffset = startOffset;
            this.Length = length;
        }

        /// <summary>Gets the file.</summary>
        public Java.IO.FileDescriptor FileDescriptor { get; private set; }

        /// <summary>Gets where the asset starts in the file.</summary>
        public long StartOffset { get; private set; }

        /// <summary>Gets the asset's length in bytes.</summary>
        public long Length { get; private set; }
    }
}
