namespace WaveEngine.Common.Media
{
    /// <summary>
    /// A video file.
    /// </summary>
    public interface IVideoInfo
    {
        /// <summary>
        /// Gets the path of the video.
        /// </summary>
        string Path { get; }
    }
}
