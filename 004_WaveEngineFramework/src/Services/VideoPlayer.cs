#region Using Statements
using System;
using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Media;
#endregion

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// VideoPlayer class.
    /// </summary>
    public sealed class VideoPlayer : UpdatableService
    {
        /// <summary>
        /// The internal Video player reference.
        /// </summary>
        private IVideoPlayer internalVideoPlayer;

        /// <summary>
        /// The video info.
        /// </summary>
        private VideoInfo video;

        /// <summary>
        /// Event to control the video play finish.
        /// </summary>
        public event EventHandler OnComplete
        {
            // Handlers attach directly to the platform player's event.
            add { this.internalVideoPlayer.OnComplete += value; }
            remove { this.internalVideoPlayer.OnComplete -= value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the video should loop or not.
        /// </summary>
        public bool IsLooped
        {
            get { return this.internalVideoPlayer.IsLooped; }
            set { this.internalVideoPlayer.IsLooped = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the player is muted.
        /// </summary>
        public bool IsMuted
        {
            get { return this.internalVideoPlayer.IsMuted; }
            set { this.internalVideoPlayer.IsMuted = value; }
        }

        /// <summary>
        /// Gets or sets the volume level, from 0.0f (silence) to 1.0f (full volume).
        /// </summary>
        public float Volume
        {
            get { return this.internalVideoPlayer.Volume; }
            set { this.internalVideoPlayer.Volume = value; }
        }

        /// <summary>
        /// Gets or sets video playback position.
        /// </summary>
        public TimeSpan PlayPosition
        {
            get { return this.internalVideoPlayer.PlayPosition; }
            set { this.internalVideoPlayer.PlayPosition = value; }
        }

        /// <summary>
        /// Gets the video current playing.
        /// </summary>
        public VideoInfo Video
        {
            get
            {
                // This throws if the platform player now holds a different path than the last Play
                // call.
                if (this.video != null && this.internalVideoPlayer.Video != null && this.video.Path != this.internalVideoPlayer.Video.Path)
                {
                    throw new Exception("Internal video instance is not the same");
                }

                // This is null until Play has been called.
                return this.video;
            }
        }

        /// <summary>
        /// Gets the current video player state.
        /// </summary>
        public VideoState State
        {
            get { return this.internalVideoPlayer.State; }
        }

        /// <summary>
        /// Gets a video texture class that allows
        /// retrieving frames of the video as ITexture objects.
        /// </summary>
        public VideoTexture VideoTexture
        {
            get
            {
                return this.internalVideoPlayer.VideoTexture;
            }
        }

        /// <summary>
        /// Gets a value indicating whether video reproduction is supported on the
        /// current platform or not.
        /// </summary>
        public bool IsVideoSupported
        {
            get
            {
                return this.internalVideoPlayer.IsVideoSupported;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoPlayer" /> class.
        /// </summary>
        /// <param name="videoPlayer">The platform video player.</param>
        internal VideoPlayer(IVideoPlayer videoPlayer)
        {
            this.internalVideoPlayer = videoPlayer;
        }

        /// <summary>
        /// Begins playback of a specified video and fires an event when playback
        /// is completed.
        /// </summary>
        /// <param name="video">The video to play.</param>
        public void Play(VideoInfo video)
        {
            // The constructor accepts a null platform player. Only Play and Update check for it,
            // and the other members use it directly.
            if (this.internalVideoPlayer == null)
            {
                throw new ArgumentNullException("videoPlayer");
            }

            if (video == null)
            {
                throw new ArgumentNullException("video");
            }

            // The video is recorded before being handed to the platform player.
            this.video = video;
            this.internalVideoPlayer.Play(video.InternalVideoInfo);
        }

        /// <summary>
        /// Pauses the video playback.
        /// </summary>
        public void Pause()
        {
            this.internalVideoPlayer.Pause();
        }

        /// <summary>
        /// Resumes the current video playback.
        /// </summary>
        public void Resume()
        {
            this.internalVideoPlayer.Resume();
        }

        /// <summary>
        /// Stops the current video playback.
        /// </summary>
        public void Stop()
        {
            this.internalVideoPlayer.Stop();
        }


        /// <summary>
        /// Returns a platform specified video info from a video file.
        /// </summary>
        /// <param name="path">Local path of the file</param>
        /// <returns>A video info.</returns>
        public VideoInfo VideoInfoFromPath(string path)
        {
            IVideoInfo internalVideoInfo = this.internalVideoPlayer.VideoInfoFromPath(path);
            // This only wraps the platform's info and does not start playback.
            return new VideoInfo(internalVideoInfo);
        }

        /// <summary>
        /// Update the video player service.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update(TimeSpan gameTime)
        {
            if (this.internalVideoPlayer != null)
            {
                this.internalVideoPlayer.Update(gameTime);
            }
        }

        /// <summary>
        /// Initializes the service.
        /// </summary>
        protected override void Initialize()
        {
        }
    }
}
