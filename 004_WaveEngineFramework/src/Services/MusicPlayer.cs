using System;
using WaveEngine.Common;
using WaveEngine.Common.Media;

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// This is a simple music player service that lets you start, stop, pause and resume music.
    /// </summary>
    public sealed class MusicPlayer : UpdatableService, IDisposable
    {
        /// <summary>
        /// The platform player that every member forwards to; the constructor makes sure it is
        /// never null.
        /// </summary>
        private IMusicPlayer internalMediaPlayer;

        private MusicInfo currentSong;

        /// <summary>
        /// Refreshed from the platform player after every Play, Pause, Resume and Stop call and on
        /// every Update.
        /// </summary>
        private MusicState currentState;

        /// <summary>
        /// The state seen on the previous Update. Comparing it with currentState lets Update detect
        /// the moment playback goes from Playing to Stopped.
        /// </summary>
        private MusicState lastState;

        /// <summary>
        /// The length of a fade, set by SetTransitionTime; while it is zero songs start and stop at
        /// once.
        /// </summary>
        private TimeSpan transitionTime;

        /// <summary>
        /// The fade in progress, stepped by Update; null when none is.
        /// </summary>
        private MusicTransition transition;

        private bool disposed;

        /// <summary>
        /// This event is triggered when the song ends.
        /// </summary>
        public event EventHandler OnSongCompleted;

        /// <summary>
        /// It is true if the MediaPlayer turning on and off sound output for the current song.
        /// </summary>
        public bool IsMuted
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("MusicPlayer");
                }

                return this.internalMediaPlayer.IsMuted;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("MusicPlayer");
                }

                this.internalMediaPlayer.IsMuted = value;
            }
        }

        /// <summary>
        /// It is true if the song is currently repeating playback.
        /// </summary>
        public bool IsRepeat
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("MusicPlayer");
                }

                return this.internalMediaPlayer.IsRepeat;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("MusicPlayer");
                }

                this.internalMediaPlayer.IsRepeat = value;
            }
        }

        /// <summary>
        /// It gets a value that is true if application has control of the built-in Media Player.
        /// </summary>
        public bool GameHasControl
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("MusicPlayer");
                }

                return this.internalMediaPlayer.GameHasControl;
            }
        }

        /// <summary>
        /// It is true if the music is enabled or not.
        /// </summary>
        public bool MusicEnabled
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("MusicPlayer");
                }

                return this.internalMediaPlayer.MusicEnabled;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("MusicPlayer");
                }

                this.internalMediaPlayer.MusicEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the volume of the music.
        /// </summary>
        public float Volume
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.internalMediaPlayer.Volume;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                this.internalMediaPlayer.Volume = value;
            }
        }

        /// <summary>
        /// It gets the State of the media player.
        /// </summary>
        public MusicState State
        {
            get
            {
                return this.currentState;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MusicPlayer"/> class.
        /// </summary>
        /// <param name="musicPlayer">It it the internal media player.</param>
        internal MusicPlayer(IMusicPlayer musicPlayer)
        {
            if (musicPlayer == null)
            {
                throw new ArgumentNullException("musicPlayer");
            }

            this.internalMediaPlayer = musicPlayer;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="MusicPlayer"/> class.
        /// </summary>
        ~MusicPlayer()
        {
            // The finalizer takes the false path, so it only marks the instance disposed and never
            // touches the platform player.
            this.Dispose(false);
        }

        /// <summary>
        /// Method designed to play a song.
        /// </summary>
        /// <param name="music">It is the song to be played.</param>
        public void Play(MusicInfo music) 
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("MusicPlayer");
            }

            if (music == null)
            {
                throw new ArgumentNullException("music");
            }

            this.currentSong = music;

            // With a transition time, a playing song fades out before this one fades in, and a
            // song started from silence fades in.
            if (this.transitionTime > TimeSpan.Zero)
            {
                Action play = () =>
                {
                    this.internalMediaPlayer.Play(music);
                    this.internalMediaPlayer.Volume = 0;
                    this.currentState = this.internalMediaPlayer.State;
                };
                this.transition = this.internalMediaPlayer.State == MusicState.Playing ? (MusicTransition)new MusicTransitionFadeOutIn(this, this.transitionTime, play) : new MusicTransitionFadeIn(this, this.transitionTime, play);
                return;
            }

            this.internalMediaPlayer.Play(this.currentSong);
            // State is read back from the platform player instead of being set to Playing, so
            // State reports what the platform player actually did.
            this.currentState = this.internalMediaPlayer.State;
        }

        /// <summary>
        /// This method pauses the playback of the current song.
        /// </summary>
        public void Pause()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("MusicPlayer");
            }

            this.internalMediaPlayer.Pause();
            this.currentState = this.internalMediaPlayer.State;
        }

        /// <summary>
        /// this method resumes playback of the current song.
        /// </summary>
        public void Resume()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("MusicPlayer");
            }

            this.internalMediaPlayer.Resume();
            this.currentState = this.internalMediaPlayer.State;
        }

        /// <summary>
        /// This method stop the playback of the current song.
        /// </summary>
        public void Stop()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("MusicPlayer");
            }

            // With a transition time the song fades out first; the volume is set back once it has
            // stopped, for the next song.
            if (this.transitionTime > TimeSpan.Zero && this.internalMediaPlayer.State == MusicState.Playing)
            {
                float volume = this.Volume;
                this.transition = new MusicTransitionFadeOut(this, this.transitionTime, () =>
                {
                    this.internalMediaPlayer.Stop();
                    this.Volume = volume;
                });
                return;
            }

            this.internalMediaPlayer.Stop();
            this.currentState = this.internalMediaPlayer.State;
        }

        /// <summary>
        /// Designed to set the amount of time it takes to complete transition.
        /// </summary>
        /// <remarks>The amount of time it takes for the current music to end.</remarks>
        /// <param name="transitionLength">It is the total length this time.</param>
        public void SetTransitionTime(TimeSpan transitionLength)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("MusicPlayer");
            }

            // A zero or negative length throws ArgumentException.
            if (transitionLength.TotalMilliseconds <= 0)
            {
                throw new ArgumentException(string.Format("transitionLength needs to have a positive duration (\"{0}\")", transitionLength.Milliseconds));
            }

            this.transitionTime = transitionLength;
        }

        /// <summary>
        /// Update state stop media player if the song is End.
        /// </summary>
        /// <param name="gameTime">Time since last frame.</param>
        public override void Update(TimeSpan gameTime)
        {
            if (this.transition != null)
            {
                this.transition.BaseUpdate(gameTime);
                if (this.transition.IsCompleted())
                {
                    this.transition = null;
                }
            }

            // Update polls the platform player once per frame. OnSongCompleted fires only on the
            // first Update that sees Stopped after an Update that saw Playing. Stop() writes
            // Stopped into currentState but leaves lastState alone, so an explicit stop between
            // two Updates also raises the event. A stop reached from Paused does not raise it.
            this.currentState = this.internalMediaPlayer.State;
            if (this.currentState == MusicState.Stopped && this.lastState == MusicState.Playing)
            {
                if (this.OnSongCompleted != null)
                {
                    this.OnSongCompleted(this, EventArgs.Empty);
                }
            }

            // This must run after the comparison. If it ran before, lastState would always equal
            // currentState and the event would never fire.
            this.lastState = this.currentState;
        }

        /// <summary>
        /// Dispose managed and unmanaged resources for this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) has already stopped playback, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Initizates the music player.
        /// </summary>
        protected override void Initialize()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("MusicPlayer");
            }

            // This goes through the Volume property, so it throws if the player is already
            // disposed. The fades capture this level as the one to return to.
            this.Volume = 1.0f;
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="disposing">True if it has to release the managed resources.</param>
        private void Dispose(bool disposing)
        {
            // Only the first call does any work; later calls do nothing. Only the explicit Dispose
            // path stops playback, because a finalizer must not use other managed objects.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.internalMediaPlayer.Stop();
                    this.currentState = this.internalMediaPlayer.State;
                }

                this.disposed = true;
            }
        }
    }
}
