using WaveEngine.Common.Attributes;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Point light component
    /// </summary>
    public class PointLight : BaseDecorator
    {
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public Color Color
        {
            get
            {
                 // Each accessor looks up the component on the entity on every call, so it relies
                 // on the PointLightProperties that the constructor adds.
                 return this.entity.FindComponent<PointLightProperties>().Color;
            }
            
            set
            {
                this.entity.FindComponent<PointLightProperties>().Color = value;
            }
        }

        /// <summary>
        /// Gets or sets the attenuation.
        /// </summary>
        /// <value>
        /// The attenuation.
        /// </value>
        public float Attenuation
        {
            get
            {
                return this.entity.FindComponent<PointLightProperties>().Attenuation;
            }

            set
            {
                this.entity.FindComponent<PointLightProperties>().Attenuation = value;
            }
        }

        /// <summary>
        /// Gets or sets the falloff.
        /// </summary>
        /// <value>
        /// The falloff.
        /// </value>
        public float Falloff
        {
            get
            {
                return this.entity.FindComponent<PointLightProperties>().Falloff;
            }

            set
            {
                this.entity.FindComponent<PointLightProperties>().Falloff = value;
            }
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public Vector3 Position
        {
            get
            {
                // Position is stored on the entity's Transform3D, which is the same value
                // PointLightProperties.Position reads.
                return this.entity.FindComponent<Transform3D>().Position;
            }

            set
            {
                this.entity.FindComponent<Transform3D>().Position = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointLight" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="position">The position.</param>
        public PointLight(string name, Vector3 position)
        {
            // The renderer requires both Transform3D and PointLightProperties, so all three
            // components are added together here.
            this.entity = new Entity(name)
                                    .AddComponent(new Transform3D() { Position = position })
                                    .AddComponent(new PointLightProperties())
                                    .AddComponent(new PointLightRenderer());
        }
    }
}
