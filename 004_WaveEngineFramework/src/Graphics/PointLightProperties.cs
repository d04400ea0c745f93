using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Point light properties
    /// </summary>
    public class PointLightProperties : Component
    {
        /// <summary>
        /// The instances
        /// </summary>
        private static int instances;

        /// <summary>
        /// The transform3D.
        /// </summary>
        [RequiredComponent]
        public Transform3D Transform3D;

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public Color Color { get; set; }

        /// <summary>
        /// Gets or sets the attenuation.
        /// </summary>
        /// <value>
        /// The attenuation.
        /// </value>
        public float Attenuation { get; set; }

        /// <summary>
        /// Gets or sets the falloff.
        /// </summary>
        /// <value>
        /// The falloff.
        /// </value>
        public float Falloff { get; set; }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public Vector3 Position
        {
            get
            {
                return this.Transform3D.Position;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointLightProperties"/> class.
        /// </summary>
        public PointLightProperties()
            : base(string.Format("PointLight{0}", instances++))
        {
        }
    }
}
