// Stands in for Xamarin.Android's Android.Views.Axis: motion axes, with Android's values.
namespace Android.Views
{
    /// <summary>Motion axes.</summary>
    public enum Axis
    {
        X = 0,
        Y = 1,
        Z = 11,
        Rz = 14,
        Ltrigger = 17,
        Rtrigger = 18
    }
}
