namespace WaveEngine.Common.System
{
    /// <summary>
    /// Platform services: stopwatches and keeping background tasks alive.
    /// </summary>
    public interface ISystem
    {
        /// <summary>
        /// Creates and starts a stopwatch.
        /// </summary>
        IStopwatch StartStopwatch();

        /// <summary>
        /// Marks the start of a background task.
        /// </summary>
        void BeginTask();

        /// <summary>
        /// Marks the end of a background task.
        /// </summary>
        void EndTask();
    }
}
