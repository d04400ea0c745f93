// Stands in for Xamarin.Android's Android.Media.Encoding: sample encodings.
namespace Android.Media
{
    /// <summary>Sample encodings.</summary>
    public enum Encoding
    {
        /// <summary>16-bit PCM.</summary>
        Pcm16bit = 2
    }
}
