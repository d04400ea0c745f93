using System;
using System.Collections.Generic;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Managers
{
    /// <summary>
    /// Render manager
    /// It handles all the rendering process
    /// </summary>
    public class RenderManager : Common.Manager, IDisposable
    {
        #region Fields

        /// <summary>
        /// The graphics devices
        /// </summary>
        public GraphicsDevice GraphicsDevice;

        /// <summary>
        /// Layers are drawn in list order, so the index decides draw order; the constructor's
        /// default order is opaque, alpha, additive, GUI, debug.
        /// </summary>
        private List<Layer> layers;
        private List<DirectionalLightProperties> directionalLights;
        private List<PointLightProperties> pointLights;
        private List<Drawable> drawables;

        private Color backgroundColor;
        private RenderTarget renderTarget;
        private ClearFlags clearFlags;
        private LensFlare lensFlare;
        private Camera frustumCamera;

        private bool disposed;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the directional lights.
        /// </summary>
        /// <value>
        /// The directional lights.
        /// </value>
        public IEnumerable<DirectionalLightProperties> DirectionalLights
        {
            get
            {
                // The lights are yielded lazily from the live list, so changing the lights while a
                // caller is enumerating will break that enumeration.
                foreach (DirectionalLightProperties light in this.directionalLights)
                {
                    yield return light;
                }
            }
        }

        /// <summary>
        /// Gets the point lights.
        /// </summary>
        /// <value>
        /// The point lights.
        /// </value>
        public IEnumerable<PointLightProperties> PointLights
        {
            get
            {
                foreach (PointLightProperties light in this.pointLights)
                {
                    yield return light;
                }
            }
        }

        /// <summary>
        /// Gets the sprite batch.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the line batch3D.
        /// </summary>
        public LineBatch3D LineBatch3D
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the line batch2D.
        /// </summary>
        public LineBatch2D LineBatch2D
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the camera.
        /// </summary>
        public Camera Camera
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the lens flare.
        /// </summary>
        public LensFlare LensFlare
        {
            get
            {
                return this.lensFlare;
            }
            set
            {
                this.lensFlare = value;
            }
        }

        /// <summary>
        /// Gets or sets background color.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("RenderManager");
                }
                return this.backgroundColor;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("RenderManager");
                }
                this.backgroundColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Sort3D by CPU is active.
        /// </summary>
        /// <value><c>true</c> if is Sort3D by CPU; otherwise, <c>false</c>.</value>
        public bool Sort3DByCPU { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether draw debug lines is active.
        /// </summary>
        /// <value><c>true</c> if draw debug links is active; otherwise, <c>false</c>.</value>
        public bool DebugLines { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether fustrum culling is active.
        /// </summary>
        /// <value><c>true</c> if fustrum culling is active; otherwise, <c>false</c>.</value>
        public bool FrustumCullingEnabled { get; set; }

        /// <summary>
        /// Gets or sets the render target.
        /// </summary>
        /// <value>The render target.</value>
        public RenderTarget RenderTarget
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("RenderManager");
                }
                return this.renderTarget;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("RenderManager");
                }
                this.renderTarget = value;
            }
        }

        /// <summary>
        /// Gets or sets the clear flags.
        /// </summary>
        /// <value>The clear flags.</value>
        public ClearFlags ClearFlags
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("RenderManager");
                }
                return this.clearFlags;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("RenderManager");
                }
                this.clearFlags = value;
            }
        }

        /// <summary>
        /// Falls back to the active camera when no separate culling camera has been set; assigning
        /// null restores that fallback.
        /// </summary>
        internal Camera FrustumCullingCamera
        {
            get
            {
                if (this.frustumCamera == null)
                {
                    return this.Camera;
                }
                else
                {
                    return this.frustumCamera;
                }
            }
            set
            {
                this.frustumCamera = value;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderManager" /> manager.
        /// </summary>
        /// <param name="graphicsDevice">The graphics service.</param>
        public RenderManager(GraphicsDevice graphicsDevice)
        {
            if (graphicsDevice == null)
            {
                // The reported parameter name is "graphics", not "graphicsDevice".
                throw new ArgumentNullException("graphics");
            }

            this.GraphicsDevice = graphicsDevice;

            // ClearFlags and BackgroundColor are set through their properties; this is safe only
            // because disposed is still false at this point.
            this.renderTarget = null;
            this.ClearFlags = ClearFlags.Color | ClearFlags.DepthBuffer;
            this.BackgroundColor = Color.Transparent;

            this.layers = new List<Layer>();
            this.RegisterLayer(new OpaqueLayer(this))
                .RegisterLayer(new AlphaLayer(this))
                .RegisterLayer(new AdditiveLayer(this))
                .RegisterLayer(new GUILayer(this))
                .RegisterLayer(new DebugLayer(this));

            this.SpriteBatch = new SpriteBatch(graphicsDevice);
            this.LineBatch3D = new LineBatch3D(graphicsDevice);
            this.LineBatch2D = new LineBatch2D(graphicsDevice);

            this.FrustumCullingEnabled = true;

            this.drawables = new List<Drawable>();

            this.directionalLights = new List<DirectionalLightProperties>();
            this.pointLights = new List<PointLightProperties>();
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="RenderManager"/> is reclaimed by garbage collection.
        /// </summary>
        ~RenderManager()
        {
            this.Dispose(false);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the index of the layer.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The index of the layer.</returns>
        public int GetLayerIndex(Type type)
        {
            // Returns -1 when the type is null or absent; the type must match exactly, so
            // subclasses of a layer type do not count.
            int ret = -1;
            if (type != null)
            {
                Layer layer;
                for (int i = 0; i < this.layers.Count; i++)
                {
                    layer = this.layers[i];
                    if (layer.GetType() == type)
                    {
                        ret = i;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Sets the camera
        /// </summary>
        /// <param name="cameraEntity">The camera entity.</param>
        /// <exception cref="System.ArgumentNullException">If cameraEntity is Null</exception>
        /// <exception cref="System.InvalidOperationException">If entity does not contain a Camera</exception>
        public void SetActiveCamera(Entity cameraEntity)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("RenderManager");
            }
            if (cameraEntity == null)
            {
                throw new ArgumentNullException("cameraEntity");
            }

            // Camera is replaced even when the lookup fails, so after the exception it is left
            // null rather than the previous camera.
            this.Camera = cameraEntity.FindComponent<Camera>();

            if (this.Camera == null)
            {
                throw new InvalidOperationException("entity \"" + cameraEntity.Name + "\" does not contain a \"Camera\" component.");
            }
        }

        /// <summary>
        /// Sets the frustum culling camera.
        /// </summary>
        /// <param name="cameraEntity">The camera entity.</param>
        /// <exception cref="System.ArgumentNullException">If cameraEntity is Null</exception>
        /// <exception cref="System.InvalidOperationException">If entity does not contain a Camera</exception>
        public void SetFrustumCullingCamera(Entity cameraEntity)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("RenderManager");
            }
            if (cameraEntity == null)
            {
                throw new ArgumentNullException("cameraEntity");
            }

            // As with SetActiveCamera, a failed lookup clears the culling camera before throwing,
            // which restores the fallback to the active camera.
            this.FrustumCullingCamera = cameraEntity.FindComponent<Camera>();

            if (this.FrustumCullingCamera == null)
            {
                throw new InvalidOperationException("entity \"" + cameraEntity.Name + "\" does not contain a \"Camera\" component.");
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Registers the layer at the end
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns>RenderManager.</returns>
        public RenderManager RegisterLayer(Layer layer)
        {
            return this.RegisterLayer(this.layers.Count, layer);
        }

        /// <summary>
        /// Registers the layer
        /// </summary>
        /// <param name="index">The index of where to add the layer</param>
        /// <param name="layer">The layer.</param>
        /// <returns>Render Manager</returns>
        public RenderManager RegisterLayer(int index, Layer layer)
        {
            // Negative indexes are clamped to 0, but an index above Count is not clamped and
            // List.Insert throws.
            if (index < 0)
            {
                index = 0;
            }

            this.layers.Insert(index, layer);
            return this;
        }

        /// <summary>
        /// Registers the layer after
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <param name="type">The type of the layer after.</param>
        /// <returns>The render manager</returns>
        public RenderManager RegisterLayerAfter(Layer layer, Type type)
        {
            // If no layer of that type exists, the new layer is appended at the end.
            int index = this.layers.Count;
            for (int i = 0; i < this.layers.Count; i++)
            {
                if (this.layers[i].GetType() == type)
                {
                    index = i + 1;
                    break;
                }
            }

            return this.RegisterLayer(index, layer);
        }

        /// <summary>
        /// Registers the layer before
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <param name="type">The type of the layer before.</param>
        /// <returns>The render manager</returns>
        public RenderManager RegisterLayerBefore(Layer layer, Type type)
        {
            // If no layer of that type exists, the new layer is appended at the end rather than
            // placed first.
            int index = this.layers.Count;
            for (int i = 0; i < this.layers.Count; i++)
            {
                if (this.layers[i].GetType() == type)
                {
                    index = i;
                    break;
                }
            }

            return this.RegisterLayer(index, layer);
        }

        /// <summary>
        /// Finds the layer.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The layer of type "type"</returns>
        public Layer FindLayer(Type type)
        {
            for (int i = 0; i < this.layers.Count; i++)
            {
                if (this.layers[i].GetType() == type)
                {
                    return this.layers[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns>Render Manager</returns>
        public RenderManager RemoveLayer(Layer layer)
        {
            this.layers.Remove(layer);

            return this;
        }

        /// <summary>
        /// Removes all layers.
        /// </summary>
        /// <returns>Render Manager</returns>
        public RenderManager RemoveAllLayers()
        {
            this.layers.Clear();

            return this;
        }

        internal void Render(TimeSpan gameTime)
        {
            //Draw drawables
            for (int i = 0; i < this.drawables.Count; i++)
            {
                this.drawables[i].BaseDraw(gameTime);
            }

            // The target comes from the global WaveServices device, while the state and clear use
            // this manager's device; null binds the default back buffer.
            WaveServices.GraphicsDevice.RenderTargets.SetRenderTarget(this.renderTarget);

            // The state is reset each frame before clearing, so state a layer leaves behind from
            // the last frame does not carry over.
            this.GraphicsDevice.RenderState.DepthMode = DepthMode.ZReadWrite;
            this.GraphicsDevice.RenderState.CullMode = Common.Graphics.CullMode.CullCounterClockwiseFace;
            this.GraphicsDevice.RenderState.BlendMode = BlendMode.Opaque;
            this.GraphicsDevice.RenderState.ScissorTestEnabled = false;
            // Depth is cleared to 1.0, the far value.
            this.GraphicsDevice.Clear(
                ref this.backgroundColor,
                this.ClearFlags,
                1.0f);

            for (int i = 0; i < this.layers.Count; i++)
            {
                Layer layer = this.layers[i];
                layer.Draw();
            }
        }

        internal void AddDrawable(Drawable drawable)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("RenderManager");
            }
            if (drawable == null)
            {
                throw new ArgumentNullException("drawable");
            }

            this.drawables.Add(drawable);
            drawable.SetGraphicsDevice(this.GraphicsDevice);
        }

        internal void RemoveDrawable(Drawable drawable)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("RenderManager");
            }
            if (drawable == null)
            {
                throw new ArgumentNullException("drawable");
            }

            this.drawables.Remove(drawable);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Initializes the lens flare.
        /// This method is called before scene calls Initialize method on every entity.
        /// Used for calling initialize methods from scene manager services.
        /// </summary>
        protected override void Initialize()
        {
            if (this.lensFlare != null)
            {
                this.lensFlare.BaseInitialize();
            }
        }

        internal void AddIsRenderComponent(Component component)
        {
            if (component is Camera)
            {
                // The first camera registered becomes active, and later cameras are ignored until
                // the active one is removed.
                if (this.Camera == null)
                {
                    this.Camera = component as Camera;
                }
            }
            else if (component is DirectionalLightProperties)
            {
                this.directionalLights.Add(component as DirectionalLightProperties);
            }
            else if (component is PointLightProperties)
            {
                this.pointLights.Add(component as PointLightProperties);
            }
        }

        internal void RemoveIsRenderComponent(Component component)
        {
            if (component is Camera)
            {
                // Only removing the active camera clears it.
                if (this.Camera == component)
                {
                    this.Camera = null;
                }
            }
            else if (component is DirectionalLightProperties)
            {
                this.directionalLights.Remove(component as DirectionalLightProperties);
            }
            else if (component is PointLightProperties)
            {
                this.pointLights.Remove(component as PointLightProperties);
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Layers are only disposed on explicit Dispose; the finalizer path just marks the
                // object disposed.
                if (disposing)
                {
                    // Free any other managed objects here.
                    for (int i = 0; i < this.layers.Count; i++)
                    {
                        this.layers[i].Dispose();
                    }
                }

                // Free any unmanaged objects here.
                this.disposed = true;
            }
        }
        #endregion
    }
}
