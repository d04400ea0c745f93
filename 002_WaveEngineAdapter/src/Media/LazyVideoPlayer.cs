namespace WaveEngine.Adapter.Media
{
    using global::System;
    using WaveEngine.Common.Media;

    /// <summary>
    /// Lazy implementation of VideoPlayer. It creates the instance of VideoPlayer only when the programmer must use it.
    /// </summary>
    public class LazyVideoPlayer : IVideoPlayer
	{
        /// <summary>
        /// The video player
        /// </summary>
        private VideoPlayer videoPlayer;
        /// <summary>
        /// This holds the same instance as videoPlayer, set at creation, so Update can test for it
        /// without triggering creation.
        /// </summary>
        private IVideoPlayer videoPlayerInterface;

        /// <summary>
        /// The adapter
        /// </summary>
        private Adapter adapter;
        
        /// <summary>
        /// Gets the video player.
        /// </summary>
        /// <value>
        /// The video player.
		/// </value>
		private VideoPlayer VideoPlayer
		{
			// The player is built on first access; all members except Update, IsVideoSupported and
			// State go through this getter and throw below API level 14.
			get
			{
				if (!this.IsVideoSupported)
				{
					throw new InvalidOperationException("Video Player is not supported on this device. Android API Level >= 14 needed.");
				}

				if (this.videoPlayer == null)
				{
					this.videoPlayer = new VideoPlayer(this.adapter);
					this.videoPlayerInterface = this.videoPlayer;
				}

				return this.videoPlayer;
			}
		}

        /// <summary>
        /// Gets or sets if Video should be looped.
        /// </summary>
        public bool IsLooped
        {
            // Reading or setting any of these properties creates the player when needed.
            get
            {
                return this.VideoPlayer.IsLooped;
            }

            set
            {
                this.VideoPlayer.IsLooped = value;
            }
        }

        /// <summary>
        /// Gets or sets if Video is muted.
        /// </summary>
        public bool IsMuted
        {
            get
            {
                return this.VideoPlayer.IsMuted;
            }

            set
            {
                this.VideoPlayer.IsMuted = value;
            }
        }

        /// <summary>
        /// Gets or sets the Volume of the Video.
        /// </summary>
        public float Volume
        {
            get
            {
                return this.VideoPlayer.Volume;
            }

            set
            {
                this.VideoPlayer.Volume = value;
            }
        }

        /// <summary>
        /// Gets or sets the PlayPosition Timespan.
        /// </summary>
        public TimeSpan PlayPosition
        {
            get
            {
                return this.VideoPlayer.PlayPosition;
            }

            set
            {
                this.VideoPlayer.PlayPosition = value;
            }
        }

        /// <summary>
        /// Gets the Video Info of the current Video.
        /// </summary>
        public IVideoInfo Video
        {
            get
            {
                return this.VideoPlayer.Video;
            }
        }

        /// <summary>
        /// Gets the State of the VideoPlayer.
        /// </summary>
        public VideoState State
        {
            get { return this.videoPlayerInterface == null ? VideoState.Stopped : this.videoPlayerInterface.State; }
        }


        /// <summary>
        /// Gets the video texture.
        /// </summary>
        /// <value>
        /// The video texture.
        /// </value>
        public WaveEngine.Common.Graphics.VideoTexture VideoTexture
        {
            get
            {
                return this.VideoPlayer.VideoTexture;
            }
        }

        /// <summary>
        /// Gets the value that checks if video is supported or not.
        /// </summary>
        public bool IsVideoSupported
        {
            get
            {
                return this.adapter.AndroidApiLevel >= 14;
            }
        }

        /// <summary>
        /// Occurs when the current video finish to play.
        /// </summary>
        public event EventHandler OnComplete
        {
            // Subscribing to or unsubscribing from OnComplete creates the player when needed.
            add
            {
                this.VideoPlayer.OnComplete += value;
            }

            remove
            {
                this.VideoPlayer.OnComplete -= value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LazyVideoPlayer" /> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public LazyVideoPlayer(Adapter adapter)
		{
			this.adapter = adapter;
		}

        /// <summary>
        /// Plays the specified video.
        /// </summary>
        /// <param name="video">The video to play.</param>
        public void Play(IVideoInfo video)
		{
			this.VideoPlayer.Play(video);
		}

        /// <summary>
        /// Pause the current video.
        /// </summary>
        public void Pause()
		{
			this.VideoPlayer.Pause();
		}

        /// <summary>
        /// Resume the current video.
        /// </summary>
        public void Resume()
		{
			this.VideoPlayer.Resume();
		}

        /// <summary>
        /// Stops the current video.
        /// </summary>
        public void Stop()
		{
			this.VideoPlayer.Stop();
		}

        /// <summary>
        /// Creates a Video from a path.
        /// </summary>
        /// <param name="path">The file path.</param>
        /// <returns>An IVideoInfo interface.</returns>
        public IVideoInfo VideoInfoFromPath(string path)
		{
			return this.VideoPlayer.VideoInfoFromPath(path);
		}

        /// <summary>
        /// Updates the video frame.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void Update(TimeSpan gameTime)
        {
			// Update does nothing until the player has been created.
			if (this.videoPlayerInterface != null)
			{
				this.videoPlayerInterface.Update(gameTime);
			}
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
		void IDisposable.Dispose()
		{
			if (this.videoPlayerInterface != null)
			{
				this.videoPlayerInterface.Dispose();
			}
		}
	}
}
