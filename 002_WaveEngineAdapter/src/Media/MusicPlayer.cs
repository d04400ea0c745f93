using System;
using WaveEngine.Common.Media;
using Android.Media;
using Android.Content.Res;
using Android.Content;

namespace WaveEngine.Adapter.Media
{
    /// <summary>
    /// An Android music player
    /// </summary>
    public class MusicPlayer : IMusicPlayer
    {
        private MediaPlayer player;
        private float unmutedVolume;
        private float currentVolume;
        private MusicState playerState;
        private Adapter adapter;

        /// <summary>
        /// Whether the player is muted or not
        /// </summary>
        public bool IsMuted
        {
            get
            {
                // Muted is inferred from a zero volume, so setting Volume to 0 also reports muted,
                // and with no player this is always false.
                return this.player != null && this.currentVolume == 0;
            }

            set
            {
                if (this.player != null)
                {
                    if (value == true)
                    {
                        // The pre-mute level stays in unmutedVolume so that unmuting can restore
                        // it.
                        this.currentVolume = 0;
                        this.player.SetVolume(this.currentVolume, this.currentVolume);
                    }
                    else
                    {
                        // Restores the last Volume set, 1 if Volume was never assigned.
                        this.currentVolume = this.unmutedVolume;
                        this.player.SetVolume(this.currentVolume, this.currentVolume);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the player must repeat the song or not
        /// </summary>
        public bool IsRepeat
        {
            get
            {
                return this.player != null && this.player.Looping;
            }

            set
            {
                if (this.player != null)
                {
                    this.player.Looping = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the volume
        /// </summary>
        public float Volume
        {
            get
            {
                if (this.player != null)
                {
                    // This is the effective level, so it reads 0 while muted even though
                    // unmutedVolume keeps the real level.
                    return this.currentVolume;
                }

                return 0;
            }

            set
            {
                if (this.player != null)
                {
                    // Setting Volume always unmutes, because both fields take the new value.
                    this.unmutedVolume = value;
                    this.currentVolume = this.unmutedVolume;
                    this.player.SetVolume(this.currentVolume, this.currentVolume);
                }
            }
        }

        /// <summary>
        /// Gets the state of the player
        /// </summary>
        public MusicState State
        {
            get
            {
                return this.playerState;
            }
        }

        /// <summary>
        /// Gets or sets if the music is enabled.
        /// </summary>
        public bool MusicEnabled
        {
            get
            {
                return true;
            }

            set
            {                
            }
        }

        /// <summary>
        /// Gets a value indicating whether Game has control over music playing
        /// </summary>
        public bool GameHasControl
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Initializes a new instance of the MusicPlayer class.
        /// </summary>
        /// <param name="adapter">Instance of adapter</param>
        public MusicPlayer(Adapter adapter)
        {
            this.adapter = adapter;
            this.playerState = MusicState.Stopped;
            this.unmutedVolume = this.currentVolume = 1.0f;
            // The player is created here and never set to null afterwards, so the null checks in
            // this class never fail after construction.
            this.player = new MediaPlayer();
        }

        /// <summary>
        /// Play a song
        /// </summary>
        /// <param name="path">Song name</param>
        public void PlaySong(string path)
        {
            // Stops the current song first so the Reset below starts from a known state.
            if (this.player != null && this.player.IsPlaying)
            {
                this.player.Stop();
            }

            // Only packaged assets can be played; OpenFd throws when the path is not found among
            // the assets, so the state is left unchanged in that case.
            AssetFileDescriptor fileDescriptor = this.adapter.Context.Assets.OpenFd(path);
            if (fileDescriptor != null)
            {
                // Reset is required before SetDataSource, because the player may still hold the
                // previous song.
                this.player.Reset();
                this.player.SetDataSource(fileDescriptor.FileDescriptor, fileDescriptor.StartOffset, fileDescriptor.Length);
                // Prepare is synchronous and blocks until the file is ready, so Start can follow
                // at once.
                this.player.Prepare();
                this.player.Start();
            }

            // The state becomes Playing even when no descriptor was obtained.
            this.playerState = MusicState.Playing;
        }

        /// <summary>
        /// Plays one song, differently than <see cref="MusicPlayer.PlaySong"/>, 
        /// this method is useful in platforms where it's necessary to check if some music is being played
        /// before starting a new one, like iPod music library on iOS.
        /// </summary>
        /// <param name="song">The song to be played</param>
        public void Play(MusicInfo song)
        {
            PlaySong(song.Path);
        }

        /// <summary>
        /// Resume the player
        /// </summary>
        public void Resume()
        {
            // Resume only acts after Pause; a stopped player is not restarted here.
            if (this.player != null && this.playerState == MusicState.Paused)
            {
                this.playerState = MusicState.Playing;
                this.player.Start();
            }
        }

        /// <summary>
        /// Stop the player
        /// </summary>
        public void Stop()
        {
            if (this.player != null)
            {
                this.player.Stop();
                this.playerState = MusicState.Stopped;
            }
        }

        /// <summary>
        /// Pause the player
        /// </summary>
        public void Pause()
        {
            if (this.player != null)
            {
                this.player.Pause();
                this.playerState = MusicState.Paused;
            }
        }

        /// <summary>
        /// Release resources
        /// </summary>
        public void Dispose()
        {
            this.player.Release();
            GC.SuppressFinalize(this);
        }
    }
}
