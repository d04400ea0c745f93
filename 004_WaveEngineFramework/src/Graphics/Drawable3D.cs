using System;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Base class for 3D drawable components
    /// </summary>
    public abstract class Drawable3D : Drawable
    {
        #region Properties

        private static int instances = 0;
        private Physics3D.Collider3D collider3D;

        /// <summary>
        /// Gets or sets a value indicating whether this Drawable3D area be culled if it is out of viewing frustum.
        /// </summary>
        /// <value>
        /// <c>true</c> if [frustum culling enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool FrustumCullingEnabled
        {
            get;
            set;
        }
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Drawable3D" /> class.
        /// </summary>
        protected Drawable3D()
            : this("Drawable3D" + instances++)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Drawable3D" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected Drawable3D(String name)
            : base(name)
        {
            // The parameterless constructor already increments in its name expression, so the
            // count grows by two on that path.
            instances++;
            // Culling is on by default, but it only takes effect when a Collider3D was found on
            // the owner.
            FrustumCullingEnabled = true;
        }
        #endregion

        #region Behavior methods

        /// <summary>
        /// Cores the draw.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        internal override void CoreDraw(TimeSpan gameTime)
        {
            // Debug lines are drawn only for drawables that pass the culling test, so culled
            // objects show no collider outline.
            if (this.FrustumCullingTest())
            {
                if (RenderManager.DebugLines)
                {
                    this.DrawDebugLines();
                }

                this.Draw(gameTime);
            }
        }

        /// <summary>
        /// Initializes this drawable component.
        /// </summary>
        protected override void Initialize()
        {
            // Looks up the collider once; one added to the owner later is not seen by culling or
            // debug drawing.
            this.collider3D = this.Owner.FindComponentOfType<Physics3D.Collider3D>();
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// Draws the debug lines.
        /// </summary>
        protected virtual void DrawDebugLines()
        {
            if (this.collider3D != null)
            {
                this.collider3D.DrawDebugLines(RenderManager.LineBatch3D);
            }
        }

        /// <summary>
        /// Frustums the culling test.
        /// </summary>
        /// <returns><c>true</c> if the current Drawable3D is contained in the frustum culling camera;otherwise, <c>false</c>.</returns>
        private bool FrustumCullingTest()
        {
            // Any of these conditions means the drawable is always drawn: culling turned off
            // globally or on this drawable, or no collider to test.
            if (!RenderManager.FrustumCullingEnabled || !this.FrustumCullingEnabled || this.collider3D == null)
            {
                return true;
            }

            return collider3D.ContainIn(RenderManager.FrustumCullingCamera);
        }
        #endregion

        #region Abstract Methods
        /// <summary>
        /// Draws the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public abstract void Draw(TimeSpan gameTime);
        #endregion
    }
}
