using System;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework
{
    using WaveEngine.Common;
    using WaveEngine.Common.Attributes;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Framework.Managers;

    /// <summary>
    /// Class that represents a Wave Engine game.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// The ScreenLayers
        /// </summary>
        private ScreenLayers screenLayers;

        /// <summary>
        /// The platform
        /// </summary>
        private Platform platform;

        /// <summary>
        /// Value identify whether the game is actually running.
        /// </summary>
        private bool active;

        /// <summary>
        /// Initializes a new instance of the Game class.
        /// </summary>
        public Game()
        {
            // Starts active so frames update before any activation event arrives.
            this.active = true;
        }

        /// <summary>
        /// Gets a value indicating whether to has exited.
        /// </summary>
        /// <value><c>true</c> if has exited; otherwise, <c>false</c>.</value>
        public bool HasExited
        {
            // Valid only after Initialize, because platform is assigned there.
            get { return this.platform.HasExited; }
        }

        /// <summary>
        /// Called after the Game and GraphicsDevice are created, but before LoadAssets.
        /// </summary>
        /// <param name="application">Reference to wave application instance.</param>
        public virtual void Initialize(IApplication application)
        {
            // Both arguments are checked before any service is created, so a failed call registers
            // nothing.
            if (application == null)
            {
                throw new ArgumentNullException("Application object cannot be null");
            }

            IAdapter adapter = application.Adapter;

            if (adapter == null)
            {
                throw new ArgumentNullException("Adapter object cannot be null");
            }

            // The graphics device is built first because ScreenLayers takes it in its constructor.
            GraphicsDevice graphicsDevice = new WaveEngine.Framework.Services.GraphicsDevice(adapter.Graphics);
            this.platform = new Framework.Services.Platform(application);
            this.screenLayers = new ScreenLayers(graphicsDevice);

            // Input and SoundPlayer are kept in locals because TouchPanel and Microphone are
            // constructed from them below.
            Input input = new Input(adapter.InputManager);
            SoundPlayer soundPlayer = new SoundPlayer(adapter.SoundManager);

            WaveServices.RegisterService<ScreenLayers>(this.screenLayers);
            WaveServices.RegisterService<WaveEngine.Framework.Services.GraphicsDevice>(graphicsDevice);
            WaveServices.RegisterService<Framework.Services.Assets>(new WaveEngine.Framework.Services.Assets(adapter.IOManager));
            WaveServices.RegisterService<Input>(input);
            WaveServices.RegisterService<Framework.Services.Layout>(new Framework.Services.Layout());

            WaveServices.RegisterService<MusicPlayer>(new Framework.Services.MusicPlayer(adapter.MusicPlayer));
            WaveServices.RegisterService<Microphone>(new Framework.Services.Microphone(adapter.Microphone, soundPlayer));
            WaveServices.RegisterService<Platform>(this.platform);
            WaveServices.RegisterService<Framework.Services.Random>(new Framework.Services.Random());
            WaveServices.RegisterService<SoundPlayer>(soundPlayer);
            WaveServices.RegisterService<Storage>(new Storage(adapter.IOManager));
            WaveServices.RegisterService<Framework.Services.TaskScheduler>(new Framework.Services.TaskScheduler(adapter.System));
            WaveServices.RegisterService<Framework.Services.TimerFactory>(new Framework.Services.TimerFactory());

            WaveServices.RegisterService<TouchPanel>(new TouchPanel(input));
            WaveServices.RegisterService<VideoPlayer>(new VideoPlayer(adapter.VideoPlayer));
            WaveServices.RegisterService<ViewportManager>(new ViewportManager());
            WaveServices.RegisterService<Framework.Services.CameraCapture>(new Framework.Services.CameraCapture(adapter.CameraCapture));

            // Called once every service is registered, so initialization runs against the complete
            // set.
            WaveServices.InitializeServices();
        }

        /// <summary>
        /// Called by framework when game needs to be updated a frame.
        /// </summary>
        /// <param name="gameTime">
        /// The time elapsed since the last call to UpdateFrame.
        /// </param>
        public virtual void UpdateFrame(TimeSpan gameTime)
        {
            // While deactivated, services and layers are not updated and GameTime keeps its last
            // value. DrawFrame still draws.
            if (this.active)
            {
                // Set before the services update so they read this frame's time.
                this.platform.GameTime = gameTime;

                // Updating game services
                WaveServices.UpdateServices(gameTime);

                // Updating Layers
                this.screenLayers.Update(gameTime);
            }
        }

        /// <summary>
        /// Called by framework when game needs to be drawed a frame.
        /// </summary>
        /// <param name="gameTime">The time elapsed since the last call to DrawFrame.</param>
        public virtual void DrawFrame(TimeSpan gameTime)
        {
            // Draws whether or not the game is active.
            this.screenLayers.Draw(gameTime);
        }

        /// <summary>
        /// OnActivated event.
        /// </summary>
        public virtual void OnActivated()
        {
            this.active = true;
        }

        /// <summary>
        /// OnDeactivated event.
        /// </summary>
        public virtual void OnDeactivated()
        {
            this.active = false;
        }
    }
}
