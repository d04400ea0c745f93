// Stands in for Xamarin.Android's Android.Views.MotionEvent: stick, mouse or touch motion from an input
// device, with the values of its axes.
using System.Collections.Generic;

namespace Android.Views
{
    /// <summary>A motion event.</summary>
    public class MotionEvent
    {
        private Dictionary<Axis, float> axes = new Dictionary<Axis, float>();

        /// <summary>Initializes a new instance of the <see cref="MotionEvent"/> class; its axes are 0 until set.</summary>
        public MotionEvent(int deviceId, InputSourceType source, MotionEventActions action)
        {
            this.DeviceId = deviceId;
            this.Source = source;
            this.Action = action;
        }

        /// <summary>Gets the id of the input device that sent the event.</summary>
        public int DeviceId { get; private set; }

        /// <summary>Gets the kind of device that sent the event.</summary>
        public InputSourceType Source { get; private set; }

        /// <summary>Gets the action.</summary>
        public MotionEventActions Action { get; private set; }

        /// <summary>Sets an axis value, as the input device reports it.</summary>
        public void SetAxisValue(Axis axis, float value)
        {
            this.axes[axis] = value;
        }

        /// <summary>Gets an axis value.</summary>
        public float GetAxisValue(Axis axis)
        {
            float value;
            this.axes.TryGetValue(axis, out value);
            return value;
        }

        /// <summary>Gets the X coordinate.</summary>
        public float GetX()
        {
            return this.GetAxisValue(Axis.X);
        }

        /// <summary>Gets the Y coordinate.</summary>
        public float GetY()
        {
            return this.GetAxisValue(Axis.Y);
        }
    }
}
