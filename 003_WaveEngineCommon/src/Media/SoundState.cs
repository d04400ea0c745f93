namespace WaveEngine.Common.Media
{
    /// <summary>
    /// State of a sound instance.
    /// </summary>
    public enum SoundState
    {
        Stopped
    }
}
