using System;
using Android.App;
using Android.OS;
using Android.Views;
using OpenTK.Graphics;
using OpenTK.Platform.Android;
using WaveEngine.Adapter.Input;
using WaveEngine.Common;

namespace WaveEngine.Adapter
{
    /// <summary>
    /// The activity a game runs in. On creation it shows an OpenGL ES 2.0 view, creates the adapter and
    /// lets the game's activity create and initialize its game (InitializeGame); then the view calls
    /// UpdateFrame and DrawFrame every frame with the time elapsed, and the pad, mouse and touch events
    /// go to the adapter's input manager.
    /// </summary>
    public abstract class AndroidApplication : Activity, IApplication
    {
        private Adapter adapter;
        private AndroidGameView view;

        /// <summary>
        /// Gets the adapter of the device.
        /// </summary>
        public IAdapter Adapter
        {
            get { return this.adapter; }
        }

        /// <summary>
        /// Ends the activity.
        /// </summary>
        public void Exit()
        {
            this.Finish();
        }

        /// <summary>
        /// Hands a pad key press to the input manager.
        /// </summary>
        /// <param name="keyCode">The key.</param>
        /// <param name="e">The event.</param>
        /// <returns>Whether the event was handled.</returns>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return ((InputManager)this.adapter.InputManager).OnOUYAKeyDown(keyCode, e);
        }

        /// <summary>
        /// Hands a pad key release to the input manager.
        /// </summary>
        /// <param name="keyCode">The key.</param>
        /// <param name="e">The event.</param>
        /// <returns>Whether the event was handled.</returns>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            return ((InputManager)this.adapter.InputManager).OnOUYAKeyUp(keyCode, e);
        }

        /// <summary>
        /// Hands stick and mouse motion to the input manager.
        /// </summary>
        /// <param name="e">The event.</param>
        /// <returns>Whether the event was handled.</returns>
        public override bool OnGenericMotionEvent(MotionEvent e)
        {
            return ((InputManager)this.adapter.InputManager).OnOUYAGenericMotionEvent(e);
        }

        /// <summary>
        /// Hands touches and clicks to the input manager.
        /// </summary>
        /// <param name="e">The event.</param>
        /// <returns>Whether the event was handled.</returns>
        public override bool OnTouchEvent(MotionEvent e)
        {
            return ((InputManager)this.adapter.InputManager).OnOUYATouchEvent(e);
        }

        /// <summary>
        /// Shows the GL view, creates the adapter and the game, and starts the view's loop.
        /// </summary>
        /// <param name="savedInstanceState">The saved state.</param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.view = new AndroidGameView(this);
            this.view.ContextRenderingApi = GLVersion.ES2;
            this.view.UpdateFrame += (sender, e) => this.UpdateFrame(TimeSpan.FromSeconds(e.Time));
            this.view.RenderFrame += (sender, e) =>
            {
                this.DrawFrame(TimeSpan.FromSeconds(e.Time));
                this.view.SwapBuffers();
            };
            this.SetContentView(this.view);

            this.adapter = new Adapter(this);
            this.InitializeGame();
            this.view.Run();
        }

        /// <summary>
        /// Creates the game and initializes it with this application.
        /// </summary>
        protected abstract void InitializeGame();

        /// <summary>
        /// Updates the game by a frame.
        /// </summary>
        /// <param name="elapsedTime">The time elapsed since the previous frame.</param>
        protected abstract void UpdateFrame(TimeSpan elapsedTime);

        /// <summary>
        /// Draws a frame of the game.
        /// </summary>
        /// <param name="elapsedTime">The time elapsed since the previous frame.</param>
        protected abstract void DrawFrame(TimeSpan elapsedTime);
    }
}
