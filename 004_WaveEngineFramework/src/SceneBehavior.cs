namespace WaveEngine.Framework
{
    using System;
    using WaveEngine.Framework.Services;

    /// <summary>
    /// A behavior executed by the scene, before or after the behavior manager update.
    /// </summary>
    public abstract class SceneBehavior
    {
        /// <summary>
        /// The number of scene behaviors created.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Indicates whether the behavior is active.
        /// </summary>
        private bool isActive;

        /// <summary>
        /// Initializes a new instance of the <see cref="SceneBehavior"/> class.
        /// </summary>
        protected SceneBehavior()
            : this("SceneBehavior" + instances)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SceneBehavior"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected SceneBehavior(string name)
        {
            // The parameterless constructor reads instances before this increment, so its name
            // matches the count of behaviors created before it. For example, the first one is
            // SceneBehavior0.
            instances++;
            this.Name = name;
            this.isActive = true;
            // Services are captured once at construction, so the behavior keeps these instances
            // even if the service registry changes later.
            this.Input = WaveServices.Input;
            this.Platform = WaveServices.Platform;
            this.ScreenLayers = WaveServices.ScreenLayers;
        }

        /// <summary>
        /// The moment of the scene update at which a behavior runs.
        /// </summary>
        public enum Order
        {
            /// <summary>
            /// Before the behavior manager update.
            /// </summary>
            PreUpdate = 0,

            /// <summary>
            /// After the behavior manager update.
            /// </summary>
            PostUpdate = 1,
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            set
            {
                this.isActive = value;
            }
        }

        /// <summary>
        /// Gets the input service.
        /// </summary>
        protected Input Input { get; private set; }

        /// <summary>
        /// Gets the screen layers service.
        /// </summary>
        protected ScreenLayers ScreenLayers { get; private set; }

        /// <summary>
        /// Gets the platform service.
        /// </summary>
        protected Platform Platform { get; private set; }

        /// <summary>
        /// Gets the scene that owns this behavior.
        /// </summary>
        protected internal Scene Scene { get; internal set; }

        /// <summary>
        /// Returns the name of this instance.
        /// </summary>
        /// <returns>The name.</returns>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Updates the behavior if it is active.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        internal void BaseUpdate(TimeSpan gameTime)
        {
            // IsActive is checked on every frame, so toggling it pauses a single behavior without
            // removing it from the scene.
            if (this.IsActive)
            {
                this.Update(gameTime);
            }
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        protected internal abstract void ResolveDependencies();

        /// <summary>
        /// Performs the update of the behavior.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected abstract void Update(TimeSpan gameTime);
    }
}
