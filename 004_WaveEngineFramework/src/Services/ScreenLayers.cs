using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WaveEngine.Common;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// ScreenLayers Class
    /// </summary>
    public sealed class ScreenLayers : Service, IDisposable
    {
        #region Variables

        private GraphicsDevice graphicsDevice;
        private string tag;
        /// <summary>
        /// The scenes updated and drawn every frame.
        /// </summary>
        private List<Scene> activeScreens;
        /// <summary>
        /// Scenes queued by AddScene. Apply swaps them into activeScreens.
        /// </summary>
        private List<Scene> nextScreens;
        private bool showDiagnostics;
        private Diagnostics diagnosticsManager;
        private SpriteBatch spriteBatch;
        private bool disposed;

        #endregion

        /// <summary>
        /// Occurs when on screen changed.
        /// </summary>
        public event EventHandler OnScreenChanged;

        /// <summary>
        /// Gets the tag name of selected scenes.
        /// </summary>
        /// <value>The tag.</value>
        public string Tag
        {
            get { return this.tag; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenLayers"/> class.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device.</param>
        internal ScreenLayers(GraphicsDevice graphicsDevice)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphics device");
            }

            this.graphicsDevice = graphicsDevice;
            this.activeScreens = new List<Scene>();
            this.nextScreens = new List<Scene>();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ScreenLayers"/> class.
        /// </summary>
        ~ScreenLayers()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Add a new screen (class should derive from Scene) This way each one will be played at the same time.
        /// </summary>
        public ScreenLayers AddScene<T>()
            where T : Scene, new()
        {
            // If an active scene has this exact type, that same instance is queued again, so Apply
            // keeps it running without ending or restarting it. Only active scenes are searched,
            // so adding one type twice before Apply queues two instances.
            var layer = this.FindScene<T>();
            if (layer != null)
            {
                this.nextScreens.Add(layer);
            }
            else
            {
                this.nextScreens.Add(new T());
            }

            return this;
        }

        public ScreenLayers AddScene(Scene scene)
        {
            if (scene == null)
            {
                throw new ArgumentNullException("scene");
            }

            // When a scene of the same type is already active, the argument is ignored and the
            // active instance is queued in its place.
            var layer = this.FindScene(scene.GetType());
            if (layer != null)
            {
                this.nextScreens.Add(layer);
            }
            else
            {
                this.nextScreens.Add(scene);
            }

            return this;
        }

        /// <summary>
        /// Finds the scene.
        /// </summary>
        /// <typeparam name="T">scene type</typeparam>
        /// <returns>the first scene found by type</returns>
        public T FindScene<T>()
            where T : Scene
        {
            var scene = this.FindScene(typeof(T));
            if (scene != null)
            {
                return (T)scene;
            }

            return null;
        }

        /// <summary>
        /// Finds the scene.
        /// </summary>
        /// <param name="searchedType">The searched type.</param>
        /// <returns>the first scene found by type</returns>
        public Scene FindScene(Type searchedType)
        {
            if (searchedType == null)
            {
                throw new ArgumentNullException("searchedType");
            }

            foreach (var scene in this.activeScreens)
            {
                var sceneType = scene.GetType();
                // This is an exact type match: a subclass of the searched type does not count. The
                // first match in layer order is returned.
                if (searchedType.Equals(sceneType))
                {
                    return scene;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the scenes which are active.
        /// </summary>
        public ReadOnlyCollection<Scene> GetCurrentScenes()
        {
            // This wraps the live list, so the view reflects later calls to Apply.
            return this.activeScreens.AsReadOnly();
        }

        /// <summary>
        /// Applies the added screens to the layers
        /// </summary>
        public void Apply()
        {
            this.Apply(string.Empty);
        }

        /// <summary>
        /// Applies the added screens to the layers as a specific tag
        /// </summary>
        /// <param name="tag">specific tag</param>
        public void Apply(string tag)
        {
            // The order matters: dropped scenes are ended, then OnScreenChanged is raised, then
            // the lists are swapped, then the new scenes are started. Handlers run with null as
            // the sender, while activeScreens still holds the old list, including scenes that were
            // just disposed.
            this.tag = tag;

            // Dispose Scenes.
            foreach (var scene in this.activeScreens)
            {
                // Scenes queued again in nextScreens survive with their state intact.
                if (!this.nextScreens.Contains(scene))
                {
                    scene.BaseEnd();
                    scene.Dispose();
                }
            }

            if (this.OnScreenChanged != null)
            {
                this.OnScreenChanged(null, EventArgs.Empty);
            }

            // Load Scenes.
            this.activeScreens.Clear();
            this.activeScreens.AddRange(this.nextScreens);
            // The queue is emptied so the next round of AddScene starts fresh. Calling Apply with
            // nothing queued ends every active scene.
            this.nextScreens.Clear();

            foreach (var scene in this.activeScreens)
            {
                // Carried-over scenes are already initialized and started, so these checks keep
                // them from being set up twice.
                if (!scene.IsInitialized)
                {
                    scene.Initialize(this.graphicsDevice);
                }

                if (!scene.IsStarted)
                {
                    scene.BaseStart();
                }
            }
        }

        /// <summary>
        /// Sets the diagnostics active.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetDiagnosticsActive(bool value)
        {
            // Turning diagnostics off keeps the batch and the manager, and turning them on again
            // reuses them.
            this.showDiagnostics = value;
            if (this.showDiagnostics == true)
            {
                // spriteBatch stands in for both objects, because they are always created
                // together.
                if (this.spriteBatch == null)
                {
                    this.spriteBatch = new SpriteBatch(graphicsDevice);
                    this.diagnosticsManager = new Diagnostics(this.graphicsDevice);
                    this.diagnosticsManager.BaseInitialize();
                }
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void Update(TimeSpan gameTime)
        {
            if (this.showDiagnostics == true)
            {
                this.diagnosticsManager.Update(gameTime);
            }

            // The loop is indexed instead of foreach, so a change to the list during a scene's
            // Update does not throw an enumerator exception.
            for (int index = 0; index < this.activeScreens.Count; index++)
            {
                this.activeScreens[index].Update(gameTime);
            }
        }

        internal void Draw(TimeSpan gameTime)
        {
            for (int index = 0; index < this.activeScreens.Count; index++)
            {
                this.activeScreens[index].Draw(gameTime);
            }

            // The overlay is drawn after all scenes, so it appears on top.
            if (this.showDiagnostics == true)
            {
                this.spriteBatch.Begin();

                this.diagnosticsManager.Draw(this.spriteBatch, gameTime);

                this.spriteBatch.End();

                this.diagnosticsManager.Reset();
            }
        }

        protected override void Initialize()
        {
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Both the active and the queued scenes are ended and disposed, each once. The
                // finalizer path touches none of them.
                if (disposing)
                {
                    if (this.diagnosticsManager != null)
                    {
                        this.diagnosticsManager.Dispose();
                    }

                    foreach (var scene in this.activeScreens)
                    {
                        scene.BaseEnd();
                        scene.Dispose();
                    }

                    foreach (var scene in this.nextScreens.Except(this.activeScreens))
                    {
                        scene.BaseEnd();
                        scene.Dispose();
                    }

                    this.activeScreens.Clear();
                    this.nextScreens.Clear();
                }

                this.disposed = true;
            }
        }
    }
}
