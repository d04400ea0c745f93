namespace WaveEngine.Common.Media
{
    /// <summary>
    /// Plays one music track at a time.
    /// </summary>
    public interface IMusicPlayer
    {
        /// <summary>
        /// Gets or sets a value indicating whether the music is muted.
        /// </summary>
        bool IsMuted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the track repeats.
        /// </summary>
        bool IsRepeat { get; set; }

        /// <summary>
        /// Gets or sets the volume, 0 to 1.
        /// </summary>
        float Volume { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether music plays at all.
        /// </summary>
        bool MusicEnabled { get; set; }

        /// <summary>
        /// Gets the player state.
        /// </summary>
        MusicState State { get; }

        /// <summary>
        /// Gets a value indicating whether the game, not the user, controls the music.
        /// </summary>
        bool GameHasControl { get; }

        /// <summary>
        /// Plays the track.
        /// </summary>
        void Play(MusicInfo song);

        /// <summary>
        /// Resumes the paused track.
        /// </summary>
        void Resume();

        /// <summary>
        /// Stops the track.
        /// </summary>
        void Stop();

        /// <summary>
        /// Pauses the track.
        /// </summary>
        void Pause();
    }
}
