namespace WaveEngine.Common.IO
{
    /// <summary>
    /// How a storage file is opened; values equal System.IO.FileMode's, so a cast converts.
    /// </summary>
    public enum FileMode
    {
        Open = 3
    }
}
