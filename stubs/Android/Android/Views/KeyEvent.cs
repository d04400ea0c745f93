// Stands in for Xamarin.Android's Android.Views.KeyEvent: a key press or release from an input device.
namespace Android.Views
{
    /// <summary>A key event.</summary>
    public class KeyEvent
    {
        /// <summary>Initializes a new instance of the <see cref="KeyEvent"/> class from an input device.</summary>
        public KeyEvent(int deviceId)
        {
            this.DeviceId = deviceId;
        }

        /// <summary>Gets the id of the input device that sent the event.</summary>
        public int DeviceId { get; private set; }
    }
}
