// Stands in for Xamarin.Android's Android.Views.Keycode: the key codes an OUYA pad sends, with Android's values.
namespace Android.Views
{
    /// <summary>Key codes.</summary>
    public enum Keycode
    {
        DpadUp = 19,
        DpadDown = 20,
        DpadLeft = 21,
        DpadRight = 22,
        Menu = 82,
        ButtonA = 96,
        ButtonB = 97,
        ButtonC = 98,
        ButtonX = 99,
        ButtonY = 100,
        ButtonZ = 101,
        ButtonL1 = 102,
        ButtonR1 = 103,
        ButtonL2 = 104,
        ButtonR2 = 105,
        ButtonThumbl = 106,
        ButtonThumbr = 107
    }
}
