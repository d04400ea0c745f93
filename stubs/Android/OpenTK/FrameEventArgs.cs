// Stands in for OpenTK's OpenTK.FrameEventArgs: the time a frame of the game view's loop covers.
using System;

namespace OpenTK
{
    /// <summary>Data of one frame of the view's loop.</summary>
    public class FrameEventArgs : EventArgs
    {
        /// <summary>Initializes a new instance of the <see cref="FrameEventArgs"/> class.</summary>
        public FrameEventArgs(double time)
        {
            this.Time = time;
        }

        /// <summary>Gets the seconds elapsed since the previous frame.</summary>
        public double Time { get; private set; }
    }
}
