namespace WaveEngine.Framework.Services
{
    using System;
    using System.Collections.Generic;
    using WaveEngine.Common;
    using WaveEngine.Common.IO;

    /// <summary>
    /// Manage All WaveEngine Assets.
    /// </summary>
    public sealed class Assets : Service
    {
        #region Public Properties

        /// <summary>
        /// Gets the global assets container.
        /// </summary>
        /// <value>
        /// The global assets.
        /// </value>
        public AssetsContainer Global
        {
            get
            {
                // The indexer throws KeyNotFoundException until Initialize has added the Global
                // container.
                return this.containers["Global"]; 
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="Assets" /> class.
        /// </summary>
        /// <param name="ioManager">The IO Manager.</param>
        public Assets(IIOManager ioManager)
        {
            this.ioManager = ioManager;
            this.containers = new Dictionary<string, AssetsContainer>();
        }

        /// <summary>
        /// Registers the asset container.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Asset container registered.</returns>
        public AssetsContainer CreateContainer(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // Names are unique; registering the same name twice throws instead of replacing the
            // container.
            if (this.containers.ContainsKey(name))
            {
                throw new InvalidOperationException(string.Format("There is already a container registered with the name \"{0}\"", name));
            }

            AssetsContainer container = new AssetsContainer(this.ioManager);
            this.containers.Add(name, container);

            return container;
        }

        /// <summary>
        /// Gets the CachableResources with the given name.
        /// </summary>
        /// <param name="name">The container name.</param>
        /// <returns>The container if found.</returns>
        /// <exception cref="System.InvalidOperationException">If there is no container with the given name.</exception>
        public AssetsContainer GetContainer(string name)
        {
            AssetsContainer container;
            // A lookup on a missing name throws instead of returning null.
            if (this.containers.TryGetValue(name, out container))
            {
                return container;
            }

            throw new InvalidOperationException(string.Format("There is no container registered with the name \"{0}\"", name));
        }

        /// <summary>
        /// Deletes the CachableResources with the given name.
        /// </summary>
        /// <param name="name">The container name.</param>
        public void RemoveContainer(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // Removing an unknown name is silently ignored.
            if (this.containers.ContainsKey(name))
            {
                // The container is disposed before being dropped, so this service owns the
                // containers it creates.
                this.containers[name].Dispose();
                this.containers.Remove(name);
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Initializes the service.
        /// </summary>
        protected override void Initialize()
        {            
            // Global is created here rather than in the constructor, so it exists only after the
            // service is initialized.
            this.containers.Add("Global", new AssetsContainer(this.ioManager));
        }
        #endregion

        #region Private Members

        /// <summary>
        /// The cachable dictionary containing all the asset containers.
        /// </summary>
        private Dictionary<string, AssetsContainer> containers;

        /// <summary>
        /// The IO manager.
        /// </summary>
        private IIOManager ioManager;
        #endregion
    }
}
