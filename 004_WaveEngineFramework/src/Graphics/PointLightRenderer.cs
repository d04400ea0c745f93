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
            var position3D = this.sphere.Center + PointLightRenderer.offset1;
            // Each pair of offsets gives one axis line 0.4 units long centred on the light,
            // drawing a small X/Y/Z cross.
            var target = this.sphere.Center + PointLightRenderer.offset2;
            this.RenderManager.LineBatch3D.DrawLine(ref position3D, ref target, ref color);

            position3D = this.sphere.Center + PointLightRenderer.offset3;
            target = this.sphere.Center + PointLightRenderer.offset4;
            this.RenderManager.LineBatch3D.DrawLine(ref position3D, ref target, ref color);

            position3D = this.sphere.Center + PointLightRenderer.offset5;
            target = this.sphere.Center + PointLightRenderer.offset6;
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
        /// The offset1.
        /// </summary>
        private static Vector3 offset1 = new Vector3(0.2f, 0, 0);

        /// <summary>
        /// The offset2.
        /// </summary>
        private static Vector3 offset2 = new Vector3(-0.2f, 0, 0);

        /// <summary>
        /// The offset3.
        /// </summary>
        private static Vector3 offset3 = new Vector3(0, 0, 0.2f);

        /// <summary>
        /// The offset4.
        /// </summary>
        private static Vector3 offset4 = new Vector3(0, 0, -0.2f);

        /// <summary>
        /// The offset5.
        /// </summary>
        private static Vector3 offset5 = new Vector3(0, 0.2f, 0);

        /// <summary>
        /// The offset6.
        /// </summary>
        private static Vector3 offset6 = new Vector3(0, -0.2f, 0);
    }
}
