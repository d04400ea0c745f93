// Stands in for Xamarin.Android's Android.Media.MediaPlayer: plays a music or video file. The stand-in
// decodes nothing: it keeps the player's state, plays silence, reports no duration or picture size, and
// sends a blank frame to its surface when it starts. The starts on this thread are counted.
using System;
using Android.Views;
using Java.IO;

namespace Android.Media
{
    /// <summary>A player of one media file at a time.</summary>
    public class MediaPlayer
    {
        [ThreadStatic]
        private static int starts;

        private FileDescriptor dataSource;
        private Surface surface;

        /// <summary>Raised when playback reaches the end.</summary>
        public event EventHandler Completion;

        /// <summary>Gets the number of times playback started on this thread.</summary>
        public static int Starts
        {
            get { return starts; }
        }

        /// <summary>Gets or sets a value indicating whether playback loops.</summary>
        public bool Looping { get; set; }

        /// <summary>Gets a value indicating whether it plays.</summary>
        public bool IsPlaying { get; private set; }

        /// <summary>Gets the position in milliseconds.</summary>
        public int CurrentPosition { get; private set; }

        /// <summary>Gets the length in milliseconds; 0, as nothing is decoded.</summary>
        public int Duration
        {
            get { return 0; }
        }

        /// <summary>Gets the picture width; 0, as nothing is decoded.</summary>
        public int VideoWidth
        {
            get { return 0; }
        }

        /// <summary>Gets the picture height; 0, as nothing is decoded.</summary>
        public int VideoHeight
        {
            get { return 0; }
        }

        /// <summary>Sets the volume of silence.</summary>
        public void SetVolume(float leftVolume, float rightVolume)
        {
        }

        /// <summary>Goes back to the idle state, without a file.</summary>
        public void Reset()
        {
            this.dataSource = null;
            this.IsPlaying = false;
            this.CurrentPosition = 0;
        }

        /// <summary>Sets the file to play.</summary>
        public void SetDataSource(FileDescriptor fd, long offset, long length)
        {
            this.dataSource = fd;
        }

        /// <summary>Prepares playback; throws if no file is set.</summary>
        public void Prepare()
        {
            if (this.dataSource == null)
            {
                throw new InvalidOperationException("Prepare called in state Idle");
            }
        }

        /// <summary>Starts or resumes playback.</summary>
        public void Start()
        {
            this.IsPlaying = true;
            starts++;
            this.surface?.SurfaceTexture.QueueFrame();
        }

        /// <summary>Pauses playback.</summary>
        public void Pause()
        {
            this.IsPlaying = false;
        }

        /// <summary>Stops playback.</summary>
        public void Stop()
        {
            this.IsPlaying = false;
            this.CurrentPosition = 0;
        }

        /// <summary>Releases the player, ending playback.</summary>
        public void Release()
        {
            this.Reset();
            this.surface = null;
        }

        /// <summary>Moves to a position in milliseconds.</summary>
        public void SeekTo(int msec)
        {
            this.CurrentPosition = msec;
        }

        /// <summary>Sets the surface video frames go to.</summary>
        public void SetSurface(Surface surface)
        {
            this.surface = surface;
        }
    }
}
