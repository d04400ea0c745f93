namespace WaveEngine.Common.Media
{
    /// <summary>
    /// State of the video player.
    /// </summary>
    public enum VideoState
    {
        Stopped,
        Playing
    }
}
