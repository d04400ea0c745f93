// Stands in for Xamarin.Android's Android.Views.IWindowManager: the manager of the device's windows.
namespace Android.Views
{
    /// <summary>The window manager.</summary>
    public interface IWindowManager
    {
        /// <summary>Gets the display windows are shown on.</summary>
        Display DefaultDisplay { get; }
    }
}
