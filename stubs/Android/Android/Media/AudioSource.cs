// Stands in for Xamarin.Android's Android.Media.AudioSource: where a recording comes from.
namespace Android.Media
{
    /// <summary>Recording sources.</summary>
    public enum AudioSource
    {
        /// <summary>The microphone.</summary>
        Mic = 1
    }
}
