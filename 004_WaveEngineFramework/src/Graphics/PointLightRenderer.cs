using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Point light renderer
    /// </summary>
    public class PointLightRenderer : Drawable3D
    {
        /// <summary>
        /// The instances
        /// </summary>
        private static int instances;

        /// <summary>
        /// The transform3D
        /// </summary>
        [RequiredComponent]
        public Transform3D Transform3D;

        /// <summary>
        /// The point light properties.
        /// </summary>
        [RequiredComponent]
        public PointLightProperties PointLightProperties;

        /// <summary>
        /// The sphere
        /// </summary>
        private BoundingSphere sphere;

        /// <summary>
        /// Initializes a new instance of the <see cref="PointLightRenderer"/> class.
        /// </summary>
        public PointLightRenderer()
            : base(string.Format("PointLightRenderer{0}", instances++))
        {
            this.sphere = new BoundingSphere();
        }

        /// <inheritdoc />
        public override void Draw(TimeSpan gameTime)
        {
        }

        /// <inheritdoc />
        protected override void DrawDebugLines()
        {
            // The debug sphere's radius is the attenuation value, so it shows the light's reach in
            // world units.
            this.sphere.Center = this.Transform3D.Position;
            this.sphere.Radius = this.PointLightProperties.Attenuation;

            var color = this.PointLightProperties.Color;

            // Draw sphere
            this.RenderManager.LineBatch3D.DrawBoundingSphere(ref this.sphere, ref color);

            // Draw cross
            var position3D = this.sphere.Center + PointLightRenderer.crossXStart;
            // Each pair of offsets gives one axis line 0.4 units long centred on the light,
            // drawing a small X/Y/Z cross.
            var target = this.sphere.Center + PointLightRenderer.crossXEnd;
            this.RenderManager.LineBatch3D.DrawLine(ref position3D, ref target, ref color);

            position3D = this.sphere.Center + PointLightRenderer.crossZStart;
            target = this.sphere.Center + PointLightRenderer.crossZEnd;
            this.RenderManager.LineBatch3D.DrawLine(ref position3D, ref target, ref color);

            position3D = this.sphere.Center + PointLightRenderer.crossYStart;
            target = this.sphere.Center + PointLightRenderer.crossYEnd;
            this.RenderManager.LineBatch3D.DrawLine(ref position3D, ref target, ref color);
        }

        /// <inheritdoc />
        protected internal override void Dispose(bool disposing)
        {
        }

        /// <inheritdoc />
        protected internal override void DrawBasicUnit(int parameter)
        {
        }

        /// <summary>
        /// The offset to the start of the cross's X line.
        /// </summary>
        private static Vector3 crossXStart = new Vector3(0.2f, 0, 0);

        /// <summary>
        /// The offset to the end of the cross's X line.
        /// </summary>
        private static Vector3 crossXEnd = new Vector3(-0.2f, 0, 0);

        /// <summary>
        /// The offset to the start of the cross's Z line.
        /// </summary>
        private static Vector3 crossZStart = new Vector3(0, 0, 0.2f);

        /// <summary>
        /// The offset to the end of the cross's Z line.
        /// </summary>
        private static Vector3 crossZEnd = new Vector3(0, 0, -0.2f);

        /// <summary>
        /// The offset to the start of the cross's Y line.
        /// </summary>
        private static Vector3 crossYStart = new Vector3(0, 0.2f, 0);

        /// <summary>
        /// The offset to the end of the cross's Y line.
        /// </summary>
        private static Vector3 crossYEnd = new Vector3(0, -0.2f, 0);
    }
}
