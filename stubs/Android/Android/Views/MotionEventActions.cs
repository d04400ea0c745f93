// Stands in for Xamarin.Android's Android.Views.MotionEventActions: what a motion event reports.
namespace Android.Views
{
    /// <summary>Motion actions.</summary>
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }
}
