using System;
using WaveEngine.Common.System;

namespace WaveEngine.Adapter.System
{
    /// <summary>
    /// Define a custom system adapter
    /// </summary>
    public class System : ISystem
    {
        private Adapter adapter;

        /// <summary>
        /// Initializes a new instance of the System class.
        /// </summary>
        /// <param name="adapter">The adapter</param>
        public System(Adapter adapter)
        {
            this.adapter = adapter;
        }

        /// <summary>
        /// Returns a StopWatch
        /// </summary>
        /// <returns>System Stopwatch</returns>
        public IStopwatch StartStopwatch()
        {
            // The stopwatch is returned already running.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            return stopwatch;
        }

        /// <summary>
        /// Starts a group of asynchronous operations
        /// </summary>
        public void BeginTask()
        {
        }

        /// <summary>
        /// Ends a group of asynchronous operations
        /// </summary>
        public void EndTask()
        {
        }

        /// <summary>
        /// Release resources
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

}
