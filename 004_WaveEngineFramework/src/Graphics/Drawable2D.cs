using System;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Base class for a 2d drawing components
    /// </summary>
    public abstract class Drawable2D : Drawable
    {
        #region Public members

        private static int instances = 0;

        /// <summary>
        /// The sprite batch
        /// </summary>
        protected SpriteBatch spriteBatch;

        /// <summary>
        /// The Layer type
        /// </summary>
        protected Type layerType;

        private Physics2D.Collider2D collider2D;

        /// <summary>
        /// Gets the type of the layer.
        /// </summary>
        /// <value>
        /// The type of the layer.
        /// </value>
        public Type LayerType
        {
            get
            {
                return this.layerType;
            }
        }
        #endregion

        /// <summary>
        /// The z-only movement offset. How close are those objects to the ground (0)?
        /// </summary>
        protected readonly float Delta = .001f;

        /// <summary>
        /// The debug alpha.
        /// </summary>
        protected readonly float DebugAlpha = .2f;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Drawable2D" /> class.
        /// </summary>
        protected Drawable2D() : this(DefaultLayers.Alpha)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Drawable2D" /> class.
        /// </summary>
        /// <param name="layerType">Type of the layer.</param>
        protected Drawable2D(Type layerType) : this("Drawable2D" + instances, layerType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Drawable2D" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="layerType">Type of the layer.</param>
        protected Drawable2D(String name, Type layerType)
            : base(name)
        {
            instances++;
            this.layerType = layerType;
        }
        #endregion

        /// <summary>
        /// Draws the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public virtual void Draw(TimeSpan gameTime)
        {
            // Draw only queues this drawable in its layer; the actual drawing happens in
            // DrawBasicUnit when the layer renders.
            Layer layer = RenderManager.FindLayer(this.layerType);
            layer.AddDrawable(0, this, this.SortId);
        }

        /// <summary>
        /// Cores the draw.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        internal override void CoreDraw(TimeSpan gameTime)
        {
            // Unlike Drawable3D, 2D drawables are never frustum-culled; debug lines are drawn
            // before queueing.
            if (RenderManager.DebugLines)
            {
                this.DrawDebugLines();
            }

            this.Draw(gameTime);
        }

        /// <summary>
        /// method which initialize the spriteBatch
        /// </summary>
        protected override void Initialize()
        {
            this.spriteBatch = RenderManager.SpriteBatch;
            // Collider found once at Initialize; without one no debug lines are drawn.
            this.collider2D = this.Owner.FindComponentOfType<Physics2D.Collider2D>();
        }

        /// <summary>
        /// Draws the debug lines.
        /// </summary>
        protected virtual void DrawDebugLines()
        {
            if (this.collider2D != null)
            {
                this.collider2D.DrawDebugLines(RenderManager.LineBatch2D);
            }
        }
    }
}
