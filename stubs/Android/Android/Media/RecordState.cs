// Stands in for Xamarin.Android's Android.Media.RecordState: whether a recorder records.
namespace Android.Media
{
    /// <summary>Recorder states.</summary>
    public enum RecordState
    {
        /// <summary>Stopped.</summary>
        Stopped = 1,

        /// <summary>Recording.</summary>
        Recording = 3
    }
}
