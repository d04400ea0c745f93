using System;

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// A service updated every frame, before the scenes.
    /// </summary>
    public abstract class UpdatableService : Service
    {
        /// <summary>
        /// Updates the service.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        public abstract void Update(TimeSpan gameTime);
    }
}
