namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// Base of the game-wide services registered in <see cref="WaveServices"/>.
    /// </summary>
    public abstract class Service
    {
        /// <summary>
        /// Initializes the service.
        /// </summary>
        internal void BaseInitialize()
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes the service, once every service is registered.
        /// </summary>
        protected abstract void Initialize();
    }
}
