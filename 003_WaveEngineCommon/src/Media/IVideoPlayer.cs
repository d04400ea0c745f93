using System;
using WaveEngine.Common.Graphics;

namespace WaveEngine.Common.Media
{
    /// <summary>
    /// Plays videos into a video texture.
    /// </summary>
    public interface IVideoPlayer : IDisposable
    {
        /// <summary>
        /// Raised when a video ends.
        /// </summary>
        event EventHandler OnComplete;

        /// <summary>
        /// Gets or sets a value indicating whether the video restarts at its end.
        /// </summary>
        bool IsLooped { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the sound is muted.
        /// </summary>
        bool IsMuted { get; set; }

        /// <summary>
        /// Gets or sets the volume, 0 to 1.
        /// </summary>
        float Volume { get; set; }

        /// <summary>
        /// Gets or sets the play position.
        /// </summary>
        TimeSpan PlayPosition { get; set; }

        /// <summary>
        /// Gets the video being played.
        /// </summary>
        IVideoInfo Video { get; }

        /// <summary>
        /// Gets the player state.
        /// </summary>
        VideoState State { get; }

        /// <summary>
        /// Gets the texture the video is drawn into.
        /// </summary>
        VideoTexture VideoTexture { get; }

        /// <summary>
        /// Gets a value indicating whether the device plays videos.
        /// </summary>
        bool IsVideoSupported { get; }

        /// <summary>
        /// Plays the video.
        /// </summary>
        void Play(IVideoInfo video);

        /// <summary>
        /// Pauses the video.
        /// </summary>
        void Pause();

        /// <summary>
        /// Resumes the paused video.
        /// </summary>
        void Resume();

        /// <summary>
        /// Stops the video.
        /// </summary>
        void Stop();

        /// <summary>
        /// Opens the video at the path.
        /// </summary>
        IVideoInfo VideoInfoFromPath(string path);

        /// <summary>
        /// Updates the video texture.
        /// </summary>
        void Update(TimeSpan gameTime);
    }
}
