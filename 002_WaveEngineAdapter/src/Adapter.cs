using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using WaveEngine.Adapter.Input;
using WaveEngine.Adapter.IO;
using WaveEngine.Adapter.Media;
using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Guide;
using WaveEngine.Common.Input;
using WaveEngine.Common.IO;
using WaveEngine.Common.Media;
using WaveEngine.Common.System;

namespace WaveEngine.Adapter
{
    /// <summary>
    /// The OUYA (Android) platform layer: builds every device subsystem for an activity.
    /// </summary>
    public class Adapter : IAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Adapter" /> class.
        /// </summary>
        /// <param name="activity">The activity the game runs in.</param>
        public Adapter(Activity activity)
        {
            this.Context = activity;
            this.Window = activity.Window;

            var metrics = new DisplayMetrics();
            this.Window.WindowManager.DefaultDisplay.GetMetrics(metrics);
            this.Width = metrics.WidthPixels;
            this.Height = metrics.HeightPixels;
            this.AndroidApiLevel = (int)Build.VERSION.SdkInt;
            this.AppVersion = activity.GetType().Assembly.GetName().Version.ToString();

            // The sprite batch built by Graphics asks the video player whether video is supported.
            this.VideoPlayer = new LazyVideoPlayer(this);
            this.Graphics = new Graphics.Graphics(this);
            this.InputManager = new InputManager(this);
            this.IOManager = new IOManager(this);
            this.SoundManager = new SoundManager(this);
            this.MusicPlayer = new MusicPlayer(this);
            this.Microphone = new Microphone(this);
            this.CameraCapture = new LazyCameraCapture(this);
            this.System = new System.System(this);
            this.Guide = new Guide(this);
            this.InAppPurchases = new InAppPurchases();
        }

        #region Properties
        /// <summary>
        /// Gets the Android context: assets, files and package.
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// Gets the activity's window.
        /// </summary>
        public Window Window { get; private set; }

        /// <summary>
        /// Gets the Android API level of the device.
        /// </summary>
        public int AndroidApiLevel { get; private set; }

        /// <summary>
        /// Gets the graphics device.
        /// </summary>
        public IGraphics Graphics { get; private set; }

        /// <summary>
        /// Gets the input manager.
        /// </summary>
        public IInput InputManager { get; private set; }

        /// <summary>
        /// Gets the sound manager.
        /// </summary>
        public ISoundManager SoundManager { get; private set; }

        /// <summary>
        /// Gets the content and storage file manager.
        /// </summary>
        public IIOManager IOManager { get; private set; }

        /// <summary>
        /// Gets the music player.
        /// </summary>
        public IMusicPlayer MusicPlayer { get; private set; }

        /// <summary>
        /// Gets the microphone.
        /// </summary>
        public IMicrophone Microphone { get; private set; }

        /// <summary>
        /// Gets the video player.
        /// </summary>
        public IVideoPlayer VideoPlayer { get; private set; }

        /// <summary>
        /// Gets the camera capture.
        /// </summary>
        public ICameraCapture CameraCapture { get; private set; }

        /// <summary>
        /// Gets the system services.
        /// </summary>
        public ISystem System { get; private set; }

        /// <summary>
        /// Gets the guide.
        /// </summary>
        public IGuide Guide { get; private set; }

        /// <summary>
        /// Gets the in-app purchases store.
        /// </summary>
        public IInAppPurchases InAppPurchases { get; private set; }

        /// <summary>
        /// Gets the screen width in pixels.
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Gets the screen height in pixels.
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        /// Gets the adapter type: OpenGL ES, which takes GLSL shaders.
        /// </summary>
        public AdapterType AdapterType
        {
            get { return AdapterType.OpenGL; }
        }

        /// <summary>
        /// Gets the version of the game's assembly.
        /// </summary>
        public string AppVersion { get; private set; }

        /// <summary>
        /// Gets the platform name.
        /// </summary>
        public string Platform
        {
            get { return "OUYA"; }
        }

        /// <summary>
        /// Gets the operating system name and version.
        /// </summary>
        public string OperatingSystem
        {
            get { return "Android " + Build.VERSION.Release; }
        }

        /// <summary>
        /// Gets the device's serial number.
        /// </summary>
        public string DeviceUniqueID
        {
            get { return Build.Serial; }
        }

        /// <summary>
        /// Gets or sets whether advertisements are shown; the console shows none, so the value is only kept.
        /// </summary>
        public bool AdvertisementVisible { get; set; }
        #endregion
    }
}
