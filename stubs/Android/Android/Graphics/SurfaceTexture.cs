// Stands in for Xamarin.Android's Android.Graphics.SurfaceTexture: a GL texture that a camera or media
// player streams frames into. The stand-in frames are blank, so latching one changes no texel.
using System;

namespace Android.Graphics
{
    /// <summary>A texture fed by a stream of frames.</summary>
    public class SurfaceTexture
    {
        private bool framePending;

        /// <summary>Initializes a new instance of the <see cref="SurfaceTexture"/> class over a GL texture name.</summary>
        public SurfaceTexture(int texName)
        {
        }

        /// <summary>Raised when a new frame is ready to be latched.</summary>
        public event EventHandler<FrameAvailableEventArgs> FrameAvailable;

        /// <summary>Latches the newest frame into the texture.</summary>
        public void UpdateTexImage()
        {
            this.framePending = false;
        }

        /// <summary>Gets the texture-coordinate transform of the latched frame (identity for the stand-in's frames).</summary>
        public void GetTransformMatrix(float[] mtx)
        {
            Android.Opengl.Matrix.SetIdentityM(mtx, 0);
        }

        /// <summary>Releases the surface texture; no more frames are latched.</summary>
        public void Release()
        {
            this.framePending = false;
        }

        /// <summary>A producer queues a frame.</summary>
        internal void QueueFrame()
        {
            if (!this.framePending)
            {
                this.framePending = true;
                this.FrameAvailable?.Invoke(this, new FrameAvailableEventArgs());
            }
        }

        /// <summary>Data of the FrameAvailable event.</summary>
        public class FrameAvailableEventArgs : EventArgs
        {
        }
    }
}
