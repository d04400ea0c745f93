namespace WaveEngine.Common.Media
{
    /// <summary>
    /// A music track file.
    /// </summary>
    public class MusicInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MusicInfo"/> class.
        /// </summary>
        /// <param name="path">The path of the track.</param>
        public MusicInfo(string path)
        {
            this.Path = path;
        }

        /// <summary>
        /// Gets the path of the track.
        /// </summary>
        public string Path { get; private set; }
    }
}
