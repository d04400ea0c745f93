// Stands in for Xamarin.Android's Android.OS.BuildVersionCodes: Android API levels.
namespace Android.OS
{
    /// <summary>Android API levels.</summary>
    public enum BuildVersionCodes
    {
        /// <summary>Android 4.1.</summary>
        JellyBean = 16
    }
}
