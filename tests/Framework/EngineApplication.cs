using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Android.Content;
using OpenTK.Platform.Android;
using WaveEngine.Adapter;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Input;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

// The engine's services are static (WaveServices), so tests that start a game must not run at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Framework
{
    /// <summary>
    /// The game's part in the framework tests: an activity running an engine Game on the stand-in
    /// device, with an empty assets folder of its own.
    /// </summary>
    public class EngineApplication : AndroidApplication
    {
        public Game Game { get; private set; }

        public string AssetsFolder { get; private set; }

        public static EngineApplication Launch()
        {
            var application = new EngineApplication { AssetsFolder = Directory.CreateTempSubdirectory("assets").FullName };
            application.Launch(new Context("com.tests.framework", application.AssetsFolder));
            return application;
        }

        /// <summary>
        /// Sets the touches the input service hands the touch panel in the next frame: this adapter
        /// reports no touch panel, so a test plays a touch device's part.
        /// </summary>
        public static void SetTouches(params TouchLocation[] touches)
        {
            object state = new TouchPanelState();
            typeof(TouchPanelState).GetField("touches", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(state, new List<TouchLocation>(touches));
            WaveServices.Input.TouchPanelState = (TouchPanelState)state;
        }

        /// <summary>Runs frames of 1/60 s, as the view does.</summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                ((AndroidGameView)this.ContentView).Frame(1 / 60.0);
            }
        }

        protected override void InitializeGame()
        {
            this.Game = new Game();
            this.Game.Initialize(this);
        }

        protected override void UpdateFrame(TimeSpan elapsedTime)
        {
            this.Game.UpdateFrame(elapsedTime);
        }

        protected override void DrawFrame(TimeSpan elapsedTime)
        {
            this.Game.DrawFrame(elapsedTime);
        }
    }

    /// <summary>A scene whose entities the test builds.</summary>
    public class TestScene : Scene
    {
        private Action<TestScene> build;

        public TestScene(Action<TestScene> build)
        {
            this.build = build;
        }

        protected override void CreateScene()
        {
            this.build(this);
        }
    }

    /// <summary>A behavior that logs its name each update.</summary>
    public class LogBehavior : Behavior
    {
        private List<string> log;

        public LogBehavior(string name, List<string> log)
            : base(name)
        {
            this.log = log;
        }

        protected override void Update(TimeSpan gameTime)
        {
            this.log.Add(this.Name);
        }
    }

    /// <summary>A behavior that needs a Transform2D and logs when it initializes.</summary>
    public class NeedsTransform : Behavior
    {
        [RequiredComponent]
        public Transform2D Transform2D;

        public Transform2D SeenAtInitialize;

        protected override void Initialize()
        {
            this.SeenAtInitialize = this.Transform2D;
        }

        protected override void Update(TimeSpan gameTime)
        {
        }
    }

    /// <summary>A 2D drawable that draws a white pixel at its transform through the GUI layer.</summary>
    public class PixelDrawable : Drawable2D
    {
        [RequiredComponent]
        public Transform2D Transform2D;

        private Texture2D pixel;

        public PixelDrawable()
            : base(DefaultLayers.GUI)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.pixel = new Texture2D { Width = 1, Height = 1, Levels = 1, Data = new[] { new[] { new byte[] { 255, 255, 255, 255 } } } };
            this.GraphicsDevice.Textures.UploadTexture(this.pixel);
        }

        protected override void DrawBasicUnit(int parameter)
        {
            this.spriteBatch.Draw(this.pixel, new Vector2(this.Transform2D.X, this.Transform2D.Y), Color.White);
        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}
