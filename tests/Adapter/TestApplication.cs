using System;
using System.IO;
using Android.Content;
using WaveEngine.Adapter;
using WaveEngine.Common.Graphics;

namespace Tests.Adapter
{
    /// <summary>
    /// The game's part in the adapter tests: an activity whose game only records the frames it gets,
    /// launched on the stand-in device with an empty assets folder of its own.
    /// </summary>
    public class TestApplication : AndroidApplication
    {
        public string AssetsFolder { get; private set; }

        public TimeSpan Updated { get; private set; }

        public TimeSpan Drawn { get; private set; }

        public static TestApplication Launch()
        {
            var application = new TestApplication { AssetsFolder = Directory.CreateTempSubdirectory("assets").FullName };
            application.Launch(new Context("com.tests.adapter", application.AssetsFolder));
            return application;
        }

        protected override void InitializeGame()
        {
        }

        protected override void UpdateFrame(TimeSpan elapsedTime)
        {
            this.Updated += elapsedTime;
        }

        protected override void DrawFrame(TimeSpan elapsedTime)
        {
            this.Drawn += elapsedTime;
        }
    }

    /// <summary>
    /// A texture as a loader would fill it in.
    /// </summary>
    public class TestTexture : Texture
    {
        public override void Unload()
        {
        }

        public override Color[] GetData()
        {
            return null;
        }
    }
}
