// Stands in for Xamarin.Android's Android.Views.Window: an activity's window on the device's display.
namespace Android.Views
{
    /// <summary>An activity's window.</summary>
    public class Window
    {
        /// <summary>Initializes a new instance of the <see cref="Window"/> class.</summary>
        public Window()
        {
            this.WindowManager = new Manager();
        }

        /// <summary>Gets the window manager.</summary>
        public IWindowManager WindowManager { get; private set; }

        /// <summary>The window manager of the device's one display.</summary>
        private class Manager : IWindowManager
        {
            private Display display = new Display();

            public Display DefaultDisplay
            {
                get { return this.display; }
            }
        }
    }
}
