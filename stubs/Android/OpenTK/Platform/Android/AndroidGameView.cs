// Stands in for OpenTK's OpenTK.Platform.Android.AndroidGameView: the GL surface view whose loop calls
// the game back every frame. Here the device's display drives the loop: each Frame call is one refresh.
using System;
using Android.Content;
using Android.Views;
using OpenTK.Graphics;

namespace OpenTK.Platform.Android
{
    /// <summary>A view holding an OpenGL ES surface and its render loop.</summary>
    public class AndroidGameView : View
    {
        private bool running;

        /// <summary>Initializes a new instance of the <see cref="AndroidGameView"/> class.</summary>
        public AndroidGameView(Context context)
            : base(context)
        {
        }

        /// <summary>Raised each frame to update the game.</summary>
        public event EventHandler<FrameEventArgs> UpdateFrame;

        /// <summary>Raised each frame, after <see cref="UpdateFrame"/>, to draw it.</summary>
        public event EventHandler<FrameEventArgs> RenderFrame;

        /// <summary>Gets or sets the OpenGL ES version of the view's context.</summary>
        public GLVersion ContextRenderingApi { get; set; }

        /// <summary>Gets the number of frames presented.</summary>
        public int FramesPresented { get; private set; }

        /// <summary>Starts the render loop.</summary>
        public void Run()
        {
            this.running = true;
        }

        /// <summary>Presents the frame drawn.</summary>
        public void SwapBuffers()
        {
            this.FramesPresented++;
        }

        /// <summary>One refresh of the display, <paramref name="seconds"/> after the previous one: runs a frame of the loop once it is started.</summary>
        public void Frame(double seconds)
        {
            if (this.running)
            {
                this.UpdateFrame?.Invoke(this, new FrameEventArgs(seconds));
                this.RenderFrame?.Invoke(this, new FrameEventArgs(seconds));
            }
        }
    }
}
