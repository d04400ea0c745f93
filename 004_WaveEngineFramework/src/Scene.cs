namespace WaveEngine.Framework
{
    using System;
    using System.Collections.Generic;    
    using WaveEngine.Framework.Managers;
    using WaveEngine.Framework.Services;

    /// <summary>
    /// A Scene is a collection of entities, components and behaviors that specify all interactive and
    /// graphical aspects of your game, not dissimilar to a stage in a theater production, or a scene in a movie.
    /// </summary>
    public abstract class Scene : IDisposable
    {
        #region Internal Properties

        /// <summary>
        /// Gets the EntityManager.
        /// </summary>
        public EntityManager EntityManager
        {
            get
            {
                // Every manager accessor refuses to work after Dispose instead of returning a
                // manager that has already been disposed.
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.entityManager;
            }
        }

        /// <summary>
        /// Gets the RenderManager.
        /// </summary>
        public RenderManager RenderManager
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.renderManager;
            }
        }

        /// <summary>
        /// Gets the BehaviorManager.
        /// </summary>
        public BehaviorManager BehaviorManager
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.behaviorManager;
            }
        }

        /// <summary>
        /// Gets the PhysicsManager.
        /// </summary>
        public PhysicsManager PhysicsManager
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.physicsManager;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is disposed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed
        {
            // This is the one member that can still be read after disposal.
            get
            {
                return this.disposed;
            }
        }

        /// <summary>
        /// Gets the assets.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Scene</exception>
        public AssetsContainer Assets
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.assets;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
        /// </value>
        /// <exception cref="System.ObjectDisposedException">Scene</exception>
        public bool IsInitialized
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.isInitialized;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is started.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is started; otherwise, <c>false</c>.
        /// </value>
        /// <exception cref="System.ObjectDisposedException">Scene</exception>
        public bool IsStarted
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.isStarted;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is finished.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is finished; otherwise, <c>false</c>.
        /// </value>
        /// <exception cref="System.ObjectDisposedException">Scene</exception>
        public bool IsFinished
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.isFinished;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is paused.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is paused; otherwise, <c>false</c>.
        /// </value>
        /// <exception cref="System.ObjectDisposedException">Scene</exception>
        public bool IsPaused
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.isPaused;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        /// <exception cref="System.ObjectDisposedException">Scene</exception>
        public bool IsVisible
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.isVisible;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                this.isVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the speed of the scene.
        /// </summary>
        /// <value>The speed.</value>
        /// <exception cref="System.ObjectDisposedException">Scene</exception>
        public float Speed
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                return this.speed;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Scene");
                }

                this.speed = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="Scene" /> class.
        /// </summary>
        protected Scene()
        {
            this.preSceneBehaviors = new List<SceneBehavior>();
            this.postSceneBehaviors = new List<SceneBehavior>();

            // The constructor goes through the property setters; this is valid because disposed is
            // still false.
            this.Speed = 1f;
            this.IsVisible = true;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="Scene"/> class.
        /// </summary>
        ~Scene()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Initializes a <see cref="Scene" /> services to be used for the graphical device.
        /// </summary>
        /// <param name="graphicsDevice">The adapter.</param>
        /// <exception cref="System.ArgumentNullException">;adapter</exception>
        /// <exception cref="System.ObjectDisposedException">;Scene</exception>
        public void Initialize(GraphicsDevice graphicsDevice)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Scene");
            }

            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("adapter");
            }

            // The managers are created and base-initialized before CreateScene, so entities built
            // there can find them.
            this.entityManager = new EntityManager(this);
            this.renderManager = new RenderManager(graphicsDevice);
            this.behaviorManager = new BehaviorManager();
            this.physicsManager = new PhysicsManager();
            
            // A new assets container for the scene
            this.assets = WaveServices.Assets.CreateContainer(this.GetType().Name + this.GetHashCode());

            this.entityManager.BaseInitialize();       
            this.renderManager.BaseInitialize();       
            this.behaviorManager.BaseInitialize();
            this.physicsManager.BaseInitialize();

            this.CreateScene();

            // ResolveDependencies
            foreach (SceneBehavior sceneBehavior in this.preSceneBehaviors)
            {
                sceneBehavior.ResolveDependencies();
            }

            foreach (SceneBehavior sceneBehavior in this.postSceneBehaviors)
            {
                sceneBehavior.ResolveDependencies();
            }
            
            // All entities are initialized
            foreach (Entity entity in this.entityManager.EntityGraph)
            {
                entity.Initialize();
            }

            this.isInitialized = true;
        }

        /// <summary>
        /// Adds the scene behavior.
        /// </summary>
        /// <param name="sceneBehavior">The scene Behavior.</param>
        /// <param name="order">The order.</param>
        /// <exception cref="System.ObjectDisposedException">;Scene</exception>
        /// <exception cref="System.ArgumentNullException">;SceneBehavior cannot be null.</exception>
        public void AddSceneBehavior(SceneBehavior sceneBehavior, SceneBehavior.Order order)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Scene");
            }

            if (sceneBehavior == null)
            {
                throw new ArgumentNullException("SceneBehavior cannot be null.");
            }

            // The scene is set before the behavior is listed, so ResolveDependencies and Update
            // can use it.
            sceneBehavior.Scene = this;

            switch (order)
            {
                case SceneBehavior.Order.PostUpdate:
                    this.postSceneBehaviors.Add(sceneBehavior);
                    break;

                case SceneBehavior.Order.PreUpdate:
                // Any order other than PostUpdate, including an undefined enum value, runs before
                // the behavior manager.
                default:
                    this.preSceneBehaviors.Add(sceneBehavior);
                    break;
            }
        }

        /// <summary>
        /// Removes the scene behavior.
        /// </summary>
        /// <param name="sceneBehavior">The scene Behavior.</param>
        /// <exception cref="System.ObjectDisposedException">;Scene</exception>
        /// <exception cref="System.ArgumentNullException">;SceneBehavior cannot be null.</exception>
        public void RemoveSceneBehavior(SceneBehavior sceneBehavior)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Scene");
            }

            if (sceneBehavior == null)
            {
                throw new ArgumentNullException("SceneBehavior cannot be null.");
            }

            // Removing from both lists is harmless when the behavior is in only one of them.
            this.preSceneBehaviors.Remove(sceneBehavior);
            this.postSceneBehaviors.Remove(sceneBehavior);
        }

        /// <summary>
        /// Pauses this instance.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Scene</exception>
        public virtual void Pause()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Scene");
            }

            this.isPaused = true;
        }

        /// <summary>
        /// Resumes this instance.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Scene</exception>
        public virtual void Resume()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Scene");
            }

            this.isPaused = false;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Updates the Scene.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        internal void Update(TimeSpan gameTime)
        {
            // sceneTime is reset every frame, so it holds this frame's scaled delta rather than a
            // running total.
            this.sceneTime = TimeSpan.Zero;

            // IsPaused throws after disposal, so Update on a disposed scene fails here.
            if (!this.IsPaused)
            {
                // Speed is applied by repeated addition, which rounds up to whole multiples. For
                // example, Speed 1.5 loops twice and gives 2× the game time, and Speed 0 gives
                // zero time.
                for (int i = 0; i < this.Speed; i++)
                {
                    this.sceneTime += gameTime;
                }

                for (int i = 0; i < this.preSceneBehaviors.Count; i++)
                {
                    SceneBehavior sceneBehavior = this.preSceneBehaviors[i];
                    // Scene behaviors receive the unscaled game time, while the managers receive
                    // the scaled sceneTime.
                    sceneBehavior.BaseUpdate(gameTime);
                }
                
                this.behaviorManager.Update(this.sceneTime);
                // Physics runs after behaviors, so forces set by behaviors take effect in this
                // same frame.
                this.physicsManager.Update(this.sceneTime);

                for (int i = 0; i < this.postSceneBehaviors.Count; i++)
                {
                    SceneBehavior sceneBehavior = this.postSceneBehaviors[i];
                    sceneBehavior.BaseUpdate(gameTime);
                }
            }            
        }

        /// <summary>
        /// Draws the Scene.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        /// <exception cref="System.ObjectDisposedException">Scene</exception>
        protected internal virtual void Draw(TimeSpan gameTime)
        {
            if (this.IsVisible)
            {
                // Rendering uses the last computed sceneTime, so a paused scene renders with a
                // zero delta.
                this.renderManager.Render(this.sceneTime);
            }
        }

        /// <summary>
        /// Bases the start.
        /// </summary>
        internal void BaseStart()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Scene");
            }

            // isStarted is set only after Start returns, so an exception in Start leaves the scene
            // not started.
            this.Start();

            this.isStarted = true;
        }

        /// <summary>
        /// Bases the end.
        /// </summary>
        internal void BaseEnd()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Scene");
            }

            this.End();

            this.isFinished = true;
        }
        #endregion

        #region Overridable Methods

        /// <summary>
        /// Starts this instance.
        /// </summary>
        protected virtual void Start()
        {
            // Calculates the presentation matrix of the entities and its components.
            WaveServices.Layout.PerformLayout(this);
        }        

        /// <summary>
        /// Ends this instance.
        /// </summary>
        protected virtual void End()
        {
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Disposes the scene behaviors
                    this.preSceneBehaviors.Clear();
                    this.postSceneBehaviors.Clear();

                    // Disposes the managers, which a scene never initialized does not have
                    this.entityManager?.Dispose();
                    this.behaviorManager?.Dispose();
                    this.renderManager?.Dispose();
                    this.physicsManager?.Dispose();
                }

                // This runs on the finalizer path too, and calls the global service from the
                // finalizer thread.
                WaveServices.Assets.RemoveContainer(this.GetType().Name + this.GetHashCode());
                this.disposed = true;
            }
        }

        /// <summary>
        /// When implemented in a derived class, Create function where entities are created
        /// for later attachment to the manager and loading
        /// </summary>
        protected abstract void CreateScene();
        #endregion

        #region Private Members

        /// <summary>
        /// The accumulated time within the scene. Will not affect the screen time and will be pause when the screen is paused
        /// </summary>
        private TimeSpan sceneTime;

        /// <summary>
        /// Indicates if the main services are initialized
        /// </summary> 
        private bool isInitialized;

        /// <summary>
        /// Indicates if the scene has started
        /// </summary> 
        private bool isStarted;

        /// <summary>
        /// Indicates if the scene is finishing
        /// </summary> 
        private bool isFinished;

        /// <summary>
        /// Paused.flag.
        /// </summary>
        private bool isPaused;

        /// <summary>
        /// The is visible
        /// </summary>
        private bool isVisible;

        /// <summary>
        /// The speed
        /// </summary>
        private float speed;

        /// <summary>
        /// True if the instance is disposed and false if it is not
        /// </summary>
        private bool disposed;
        
        /// <summary>
        /// The entity manager instance
        /// </summary>
        private EntityManager entityManager;

        /// <summary>
        /// The render manager instance
        /// </summary>
        private RenderManager renderManager;

        /// <summary>
        /// The plannig manager
        /// </summary>
        private BehaviorManager behaviorManager;

        /// <summary>
        /// The physics manager instance
        /// </summary>
        private PhysicsManager physicsManager;

        /// <summary>
        /// The assets container owned by the scene.
        /// </summary>
        private AssetsContainer assets;

        /// <summary>
        /// For those behaviors that must be executed previously to the behavior manager update call.
        /// </summary>
        private List<SceneBehavior> preSceneBehaviors;

        /// <summary>
        /// For those behaviors that must be executed after the behavior manager update call.
        /// </summary>
        private List<SceneBehavior> postSceneBehaviors;        
        #endregion
    }
}
