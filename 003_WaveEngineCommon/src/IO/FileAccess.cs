namespace WaveEngine.Common.IO
{
    /// <summary>
    /// Access to a storage file; values equal System.IO.FileAccess's, so a cast converts.
    /// </summary>
    public enum FileAccess
    {
        Read = 1
    }
}
