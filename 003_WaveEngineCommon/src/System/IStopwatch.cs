namespace WaveEngine.Common.System
{
    /// <summary>
    /// Measures elapsed time.
    /// </summary>
    public interface IStopwatch
    {
        /// <summary>
        /// Gets the elapsed milliseconds.
        /// </summary>
        double ElapsedMilliseconds { get; }

        /// <summary>
        /// Stops and sets the elapsed time to zero.
        /// </summary>
        void Reset();

        /// <summary>
        /// Starts or resumes measuring.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops measuring.
        /// </summary>
        void Stop();
    }
}
