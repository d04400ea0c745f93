using System;
using WaveEngine.Common.System;
using DotNetStopwatch = System.Diagnostics.Stopwatch;

namespace WaveEngine.Adapter.System
{
    /// <summary>
    /// Standard C# Stopwatch for Android.
    /// </summary>
    public class Stopwatch : IStopwatch
    {
        private DotNetStopwatch stopwatch;

        /// <summary>
        /// Gets current ElapsedMilliseconds value.
        /// </summary>
        public double ElapsedMilliseconds
        {
            // TotalMilliseconds includes fractional milliseconds, unlike the integer
            // ElapsedMilliseconds on the .NET Stopwatch.
            get { return this.stopwatch.Elapsed.TotalMilliseconds; }
        }

        /// <summary>
        /// Initializes a new instance of the Stopwatch class.
        /// </summary>
        public Stopwatch()
        {
            this.stopwatch = new DotNetStopwatch();
        }

        /// <summary>
        /// Reset stopwatch.
        /// </summary>
        public void Reset()
        {
            this.stopwatch.Reset();
        }

        /// <summary>
        /// Start stopwatch.
        /// </summary>
        public void Start()
        {
            this.stopwatch.Start();
        }

        /// <summary>
        /// Stop stopwatch.
        /// </summary>
        public void Stop()
        {
            this.stopwatch.Stop();
        }

        /// <summary>
        /// Releases resources
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
