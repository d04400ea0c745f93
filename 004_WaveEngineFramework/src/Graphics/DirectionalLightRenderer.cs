using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// A directional light renderer
    /// </summary>
    public class DirectionalLightRenderer : Drawable3D
    {
        #region Attributes
        private static int instances = 0;

        [RequiredComponent]
        public Transform3D Transform3D;

        [RequiredComponent]
        public DirectionalLightProperties DirectionalLightProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectionalLightRenderer" /> class.
        /// </summary>
        public DirectionalLightRenderer() : base("DirectionalLightRenderer" + instances++)
        {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Draws the specified game time.
        /// !not used inside of the class
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(TimeSpan gameTime)
        {
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// !not used inside of the class
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected internal override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Draws the basic unit.
        /// !Unused method!
        /// </summary>
        /// <param name="parameter">Parameter not used</param>
        protected internal override void DrawBasicUnit(int parameter)
        {
        }

        /// <summary>
        /// Draws the debug lines.
        /// </summary>
        protected override void DrawDebugLines()
        {
            Vector3 startPoint = this.Transform3D.Position;
            // Scaled by 4 so the marker runs 4 units on each side of the position, 8 in total, for
            // a unit direction.
            Vector3 direction = this.DirectionalLightProperties.Direction * 4f;
            Color color = this.DirectionalLightProperties.Color;
            Vector3 topPoint = startPoint + direction;
            Vector3 bottomPoint = startPoint - direction;
            // The same segment is drawn twice.
            RenderManager.LineBatch3D.DrawLine(ref topPoint, ref bottomPoint, ref color);
            RenderManager.LineBatch3D.DrawLine(ref topPoint, ref bottomPoint, ref color);
        }
        #endregion
    }
}
