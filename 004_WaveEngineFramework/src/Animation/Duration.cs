using System;

namespace WaveEngine.Framework.Animation
{
    /// <summary>
    /// How long an animation lasts.
    /// </summary>
    public struct Duration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Duration"/> struct.
        /// </summary>
        /// <param name="timeSpan">The time.</param>
        public Duration(TimeSpan timeSpan)
            : this()
        {
            this.TimeSpan = timeSpan;
        }

        /// <summary>
        /// Gets the time.
        /// </summary>
        public TimeSpan TimeSpan { get; private set; }

        /// <summary>
        /// Converts a time to a duration.
        /// </summary>
        /// <param name="timeSpan">The time.</param>
        /// <returns>The duration.</returns>
        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }
    }
}
