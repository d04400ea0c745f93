// Stands in for Xamarin.Android's Android.Media.Stream: the audio streams of the device.
namespace Android.Media
{
    /// <summary>Audio streams.</summary>
    public enum Stream
    {
        /// <summary>Music and game sound.</summary>
        Music = 3
    }
}
