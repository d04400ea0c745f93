namespace WaveEngine.Common
{
    /// <summary>
    /// Base of the scene managers; BaseInitialize runs the manager's own Initialize.
    /// </summary>
    public abstract class Manager
    {
        /// <summary>
        /// Initializes the manager.
        /// </summary>
        public void BaseInitialize()
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes the manager's own state.
        /// </summary>
        protected abstract void Initialize();
    }
}
