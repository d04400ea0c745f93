using WaveEngine.Common.Graphics;
using WaveEngine.Common.Guide;
using WaveEngine.Common.Input;
using WaveEngine.Common.IO;
using WaveEngine.Common.Media;

namespace WaveEngine.Common
{
    /// <summary>
    /// The platform layer: gives the framework every device subsystem and the facts about the device.
    /// </summary>
    public interface IAdapter
    {
        /// <summary>
        /// Gets the graphics device.
        /// </summary>
        IGraphics Graphics { get; }

        /// <summary>
        /// Gets the input manager.
        /// </summary>
        IInput InputManager { get; }

        /// <summary>
        /// Gets the sound manager.
        /// </summary>
        ISoundManager SoundManager { get; }

        /// <summary>
        /// Gets the content and storage file manager.
        /// </summary>
        IIOManager IOManager { get; }

        /// <summary>
        /// Gets the music player.
        /// </summary>
        IMusicPlayer MusicPlayer { get; }

        /// <summary>
        /// Gets the microphone.
        /// </summary>
        IMicrophone Microphone { get; }

        /// <summary>
        /// Gets the video player.
        /// </summary>
        IVideoPlayer VideoPlayer { get; }

        /// <summary>
        /// Gets the camera capture.
        /// </summary>
        ICameraCapture CameraCapture { get; }

        /// <summary>
        /// Gets the system services (stopwatches, background tasks).
        /// </summary>
        WaveEngine.Common.System.ISystem System { get; }

        /// <summary>
        /// Gets the platform guide (trial mode, browser, market, dialogs).
        /// </summary>
        IGuide Guide { get; }

        /// <summary>
        /// Gets the in-app purchases store.
        /// </summary>
        IInAppPurchases InAppPurchases { get; }

        /// <summary>
        /// Gets the screen width in pixels.
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Gets the screen height in pixels.
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Gets the kind of adapter, which picks the shader language.
        /// </summary>
        AdapterType AdapterType { get; }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        string AppVersion { get; }

        /// <summary>
        /// Gets the platform name.
        /// </summary>
        string Platform { get; }

        /// <summary>
        /// Gets the operating system name and version.
        /// </summary>
        string OperatingSystem { get; }

        /// <summary>
        /// Gets the device unique identifier.
        /// </summary>
        string DeviceUniqueID { get; }

        /// <summary>
        /// Sets whether advertisements are shown.
        /// </summary>
        bool AdvertisementVisible { set; }
    }
}
