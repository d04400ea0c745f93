namespace WaveEngine.Common.Media
{
    /// <summary>
    /// State of the music player.
    /// </summary>
    public enum MusicState
    {
        Stopped,
        Playing,
        Paused
    }
}
