#region Using Statements
using System;
#endregion

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// Timer class.
    /// </summary>
    public class Timer
    {
        /// <summary>
        /// The timer name.
        /// </summary>
        public string Name;

        /// <summary>
        /// The initial interval.
        /// </summary>
        public TimeSpan InitialInterval;

        /// <summary>
        /// The interval.
        /// </summary>
        public TimeSpan Interval;

        /// <summary>
        /// If sets to true, the timer will be looped.
        /// </summary>
        public bool Looped;

        /// <summary>
        /// The action to call when the interval is elapsed.
        /// </summary>
        public Action Action;

        /// <summary>
        /// A value indicating the timer should be deleted.
        /// </summary>
        public bool MarkedToDelete;

        /// <summary>
        /// A value indicating the timer is paused.
        /// </summary>
        public bool IsPaused;
    }
}
