using System;
using WaveEngine.Common.Graphics;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Camera frustum view
    /// </summary>
    public class CameraFrustum : Drawable3D
    {
        private static int instances = 0;
        
        #region artributes
        /// <summary>
        /// The camera
        /// </summary>
        [RequiredComponent]
        public Camera Camera;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraFrustum" /> class.
        /// </summary>
        public CameraFrustum() : base("CameraFrustum" + instances++)
        {
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Draws the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(TimeSpan gameTime)
        {
            // Draws the frustum of the required camera, so the red lines show its state from its
            // most recent Update.
            RenderManager.LineBatch3D.DrawBoundingFrustum(this.Camera.BoundingFrustum, Color.Red);
        }

        /// <summary>
        /// Draws the basic unit.
        /// !Unused method!
        /// </summary>
        /// <param name="parameter">Not used</param>
        protected internal override void DrawBasicUnit(int parameter)
        {
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected internal override void Dispose(bool disposing)
        {
        }
        #endregion
    }
}
