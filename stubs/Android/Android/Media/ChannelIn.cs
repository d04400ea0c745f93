// Stands in for Xamarin.Android's Android.Media.ChannelIn: recording channel layouts.
namespace Android.Media
{
    /// <summary>Recording channel layouts.</summary>
    public enum ChannelIn
    {
        /// <summary>One channel.</summary>
        Mono = 16
    }
}
