namespace WaveEngine.Common
{
    /// <summary>
    /// The hosting application that owns the adapter.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Gets the adapter of the device the application runs on.
        /// </summary>
        IAdapter Adapter { get; }

        /// <summary>
        /// Ends the application.
        /// </summary>
        void Exit();
    }
}
