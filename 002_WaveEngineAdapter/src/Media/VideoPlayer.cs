using System;
using System.Linq;
using WaveEngine.Common.Media;
using Android.Media;
using Android.Graphics;
using WaveEngine.Common.Graphics;
using System.IO;
using WaveEngine.Common.Math;
using Android.Opengl;
using Matrix = WaveEngine.Common.Math.Matrix;

namespace WaveEngine.Adapter.Media
{
    /// <summary>
    /// A video player
    /// </summary>
    public class VideoPlayer : IVideoPlayer
    {
        private bool isInitialized;
        private Adapter adapter;
        private VideoInfo video;
        private bool updateSurface;
        private MediaPlayer mediaPlayer;
        private SurfaceTexture surfaceTexture;
        private float[] stMatrix;
        private Matrix textCoordTransform;
        private bool isLooped;
        private bool isMuted;
        private float volume;

        /// <summary>
        /// Gets or sets a value indicating whether the player restarts the video on complete 
        /// </summary>
        public bool IsLooped
        {
            // The value is stored even with no player yet, and Play applies it once the media
            // player exists.
            set
            {
                this.isLooped = value;
                if (this.mediaPlayer != null)
                {
                    this.mediaPlayer.Looping = this.isLooped;
                }
            }

            get
            {
                return this.isLooped;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the video is muted
        /// </summary>
        public bool IsMuted
        {
            set
            {
                this.isMuted = value;
                if (this.mediaPlayer != null)
                {
                    if (this.isMuted)
                    {
                        // Muting bypasses the stored volume, so unmuting can restore it.
                        this.mediaPlayer.SetVolume(0, 0);
                    }
                    else
                    {
                        this.mediaPlayer.SetVolume(this.volume, this.volume);
                    }
                }
            }

            get
            {
                return this.isMuted;
            }
        }

        /// <summary>
        /// Gets or sets the video volume
        /// </summary>
        public float Volume
        {
            set
            {
                this.volume = value;
                // While muted, only the stored value changes, and it takes effect when the video
                // is unmuted.
                if (!this.isMuted && this.mediaPlayer != null)
                {
                    this.mediaPlayer.SetVolume(this.volume, this.volume);
                }
            }

            get
            {
                return this.volume;
            }
        }

        /// <summary>
        /// Gets or sets the play position of the video.
        /// </summary>
        public TimeSpan PlayPosition
        {
            get
            {
                if (this.mediaPlayer != null)
                {
                    return TimeSpan.FromMilliseconds(this.mediaPlayer.CurrentPosition);
                }

                return TimeSpan.Zero;
            }

            set
            {
                if (this.mediaPlayer != null)
                {
                    // Positions are truncated to whole milliseconds, and values beyond about 24.8
                    // days overflow the int.
                    var timePosition = (int)value.TotalMilliseconds;
                    this.mediaPlayer.SeekTo(timePosition);
                }
            }
        }

        /// <summary>
        /// Gets the current video
        /// </summary>
        public IVideoInfo Video
        {
            get
            {
                return this.video;
            }
        }

        /// <summary>
        /// Gets the state of the player
        /// </summary>
        public VideoState State
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the video texture
        /// </summary>
        public VideoTexture VideoTexture
        {
            get;
            private set;
        }

        /// <summary>
        /// Occurs when a video ends
        /// </summary>
        public event EventHandler OnComplete;

        /// <summary>
        /// Indicates if IVideoPlayer is supported in the Runtime Platform
        /// </summary>
        public bool IsVideoSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Initializes a new instance of the VideoPlayer class.
        /// </summary>
        /// <param name="adapter">The adapter</param>
        public VideoPlayer(Adapter adapter)
        {
            this.isInitialized = false;
            this.State = VideoState.Stopped;
            this.adapter = adapter;
            this.updateSurface = false;
            // The surface transform is a 4x4 column-major matrix of 16 floats, and it starts as
            // identity until the first frame arrives.
            this.stMatrix = new float[16];
            this.textCoordTransform = Matrix.Identity;
            this.isLooped = false;
            this.volume = 1.0f;
            this.isMuted = false;
            Android.Opengl.Matrix.SetIdentityM(this.stMatrix, 0);
            // An external texture is required to sample the frames that the media player writes
            // into the SurfaceTexture.
            this.VideoTexture = new VideoTexture { Levels = 1, Type = WaveEngine.Common.Graphics.TextureType.External };
        }

        /// <summary>
        /// Play a video
        /// </summary>
        /// <param name="video">Video to play</param>
        public void Play(IVideoInfo video)
        {
            if (this.video != null)
            {
                // A player that was used before must be Reset before a new data source can be set.
                this.mediaPlayer.Reset();
            }

            if (!this.isInitialized)
            {
                // Initialization creates the GL texture, so the first Play must run on the thread
                // that owns the GL context.
                this.Initialize();
            }

            this.video = video as VideoInfo;
            var fileDescriptor = this.adapter.Context.Assets.OpenFd(video.Path);
            this.mediaPlayer.SetDataSource(fileDescriptor.FileDescriptor, fileDescriptor.StartOffset, fileDescriptor.Length);
            this.mediaPlayer.Prepare();
            // The stored settings are applied to the player again after Reset, which clears its
            // looping and volume.
            this.IsLooped = this.isLooped;
            this.IsMuted = this.isMuted;
            this.Volume = this.volume;
            // Size and duration can only be read after Prepare.
            this.CreateTexture();
            var surface = new Android.Views.Surface(this.surfaceTexture);
            this.mediaPlayer.SetSurface(surface);
            // Releasing the Surface wrapper is allowed once it is set, because the player keeps
            // its own reference.
            surface.Release();

            // Clears any frame flag left from the previous video, so the texture waits for a new
            // frame from this one.
            this.updateSurface = false;

            this.mediaPlayer.Start();
            this.State = VideoState.Playing;
        }

        /// <summary>
        /// Pause a video
        /// </summary>
        public void Pause()
        {
            // Pause and Resume leave State unchanged, so it keeps reading Playing.
            if (this.mediaPlayer != null)
            {
                this.mediaPlayer.Pause();
            }
        }

        /// <summary>
        /// Resumes a paused video
        /// </summary>
        public void Resume()
        {
            if (this.mediaPlayer != null)
            {
                this.mediaPlayer.Start();
            }
        }

        /// <summary>
        /// Stop a video
        /// </summary>
        public void Stop()
        {
            if (this.mediaPlayer != null)
            {
                this.mediaPlayer.Stop();
                this.State = VideoState.Stopped;
            }
        }

        /// <summary>
        /// Obtain a Video object from a given path. If video cannot be loaded or useds returns null.
        /// </summary>
        /// <param name="path">Path of the video</param>
        /// <returns>The IVideoInfo for the path</returns>
        public IVideoInfo VideoInfoFromPath(string path)
        {
            // No file is opened here, so Width, Height and Duration stay zero until the video is
            // played.
            return new VideoInfo { Path = path };
        }

        /// <summary>
        /// Updates the playing state
        /// </summary>
        /// <param name="gameTime">Elapsed game time</param>
        public void Update(TimeSpan gameTime)
        {
            if (this.State != VideoState.Playing)
            {
                return;
            }

            // The flag is set by FrameAvailable on another thread, while UpdateTexImage must run
            // on the GL thread, so the frame is pulled here.
            if (this.updateSurface)
            {
                try
                {
                    // The flag is cleared first, so a frame that arrives meanwhile sets it again.
                    this.updateSurface = false;
                    this.surfaceTexture.UpdateTexImage();
                    this.surfaceTexture.GetTransformMatrix(this.stMatrix);
                    // The surface matrix is converted with Y flipped to match the engine's texture
                    // coordinates.
                    Matrix.ToEngineFlippedYMatrix(ref this.textCoordTransform, this.stMatrix);
                    this.VideoTexture.TextCoordTransform = this.textCoordTransform;
                }
                catch (Exception)
                {
                    this.updateSurface = true;
                }
            }
        }

        /// <summary>
        /// Releases resources
        /// </summary>
        public void Dispose()
        {
            if (this.isInitialized)
            {
                this.mediaPlayer.Release();
                this.surfaceTexture.Release();
                uint handle = this.VideoTexture.TextureHandle;
                OpenTK.Graphics.ES20.GL.DeleteTextures(1, ref handle);
                this.isInitialized = false;
            }
        }

        private void Initialize()
        {
            this.mediaPlayer = new MediaPlayer();
            // The completion handler is attached only once, because Initialize only runs once per
            // player.
            this.mediaPlayer.Completion += this.MediaPlayer_Completion;
            int[] textureHandle = new int[1];
            OpenTK.Graphics.ES20.GL.GenTextures(1, textureHandle);

            int handle = textureHandle[0];
            // Binding the texture as an external OES texture is required before the SurfaceTexture
            // takes its handle.
            OpenTK.Graphics.ES20.GL.BindTexture(OpenTK.Graphics.ES20.All.TextureExternalOes, handle);

            this.VideoTexture.TextureHandle = (uint)handle;

            this.surfaceTexture = new Android.Graphics.SurfaceTexture(handle);
            this.surfaceTexture.FrameAvailable += (object s, SurfaceTexture.FrameAvailableEventArgs e) =>
            {
                this.updateSurface = true;
            };

            this.isInitialized = true;
        }

        private void CreateTexture()
        {
            this.video.Width = this.VideoTexture.Width = this.mediaPlayer.VideoWidth;
            this.video.Height = this.VideoTexture.Height = this.mediaPlayer.VideoHeight;
            this.video.Duration = TimeSpan.FromMilliseconds(this.mediaPlayer.Duration);
        }

        private void MediaPlayer_Completion(object sender, EventArgs e)
        {
            if (this.OnComplete != null)
            {
                // The event data is passed as null, not as EventArgs.Empty.
                this.OnComplete(this, null);
            }
        }
    }
}
