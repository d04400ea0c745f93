using System;
using WaveEngine.Common.Media;

namespace WaveEngine.Adapter.Media
{
    /// <summary>
    /// Video media file info
    /// </summary>
    public class VideoInfo : IVideoInfo
    {
        /// <summary>
        /// Gets a <see cref="System.TimeSpan"/> which represents the video duration
        /// </summary>
        public TimeSpan Duration
        {
            // Duration, Width and Height are filled in by the video player after the file is
            // prepared, and stay at their defaults before that.
            get;
            internal set;
        }

        /// <summary>
        /// Gets width
        /// </summary>
        public int Width
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets height
        /// </summary>
        public int Height
        {
            get;
            internal set;
        }

        /// <summary>
        /// Get video path
        /// </summary>
        public string Path
        {
            get;
            internal set;
        }

        /// <summary>
        /// Releases resources
        /// </summary>
        public void Dispose()
        {
        }
    }
}
