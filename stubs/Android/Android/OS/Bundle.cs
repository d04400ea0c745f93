// Stands in for Xamarin.Android's Android.OS.Bundle: the state an activity saved, handed back to OnCreate.
namespace Android.OS
{
    /// <summary>Saved state of an activity.</summary>
    public class Bundle
    {
    }
}
