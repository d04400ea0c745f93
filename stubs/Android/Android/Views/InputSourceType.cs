// Stands in for Xamarin.Android's Android.Views.InputSourceType: kinds of input device, with Android's values.
namespace Android.Views
{
    /// <summary>Kinds of input device.</summary>
    public enum InputSourceType
    {
        Mouse = 0x00002002,
        Joystick = 0x01000010
    }
}
