using WaveEngine.Common.Media;

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// A video that the <see cref="VideoPlayer"/> can play.
    /// </summary>
    public class VideoInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoInfo"/> class.
        /// </summary>
        /// <param name="internalVideoInfo">The adapter's video.</param>
        internal VideoInfo(IVideoInfo internalVideoInfo)
        {
            this.InternalVideoInfo = internalVideoInfo;
        }

        /// <summary>
        /// Gets the path of the video file.
        /// </summary>
        public string Path
        {
            get { return this.InternalVideoInfo.Path; }
        }

        /// <summary>
        /// Gets the adapter's video.
        /// </summary>
        internal IVideoInfo InternalVideoInfo { get; private set; }
    }
}
