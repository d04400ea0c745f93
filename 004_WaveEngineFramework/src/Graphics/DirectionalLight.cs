using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// A direction light
    /// </summary>
    public class DirectionalLight : BaseDecorator
    {
        /// <summary>
        /// Direcction attribute.
        /// </summary>
        private Vector3 direction;

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public Color Color
        {
            // Color and Direction forward to the DirectionalLightProperties on the entity, which
            // the constructor always adds.
            get
            {
                return this.entity.FindComponent<DirectionalLightProperties>()
                                  .Color;
            }

            set
            {
                this.entity.FindComponent<DirectionalLightProperties>()
                           .Color = value;
            }
        }

        /// <summary>
        /// Gets or sets the direction.
        /// </summary>
        /// <value>
        /// The direction.
        /// </value>
        public Vector3 Direction
        {
            get
            {
                return direction;
            }
            
            set
            {
                direction = value;
                // Stored normalized, so the getter returns a unit vector even when a scaled vector
                // was assigned.
                direction.Normalize();
                this.entity.FindComponent<DirectionalLightProperties>()
                           .Direction = direction;
            }
        }

        #region Creation methods
        /// <summary>
        /// Initializes a new instance of the <see cref="DirectionalLight" /> class.
        /// </summary>
        /// <param name="name">The directional light's name</param>
        /// <param name="direction">The direction of the directional's light</param>
        public DirectionalLight(string name, Vector3 direction)
        {
            // The fixed position only places the debug marker; a directional light depends on
            // direction alone.
            this.entity = new Entity(name)
                        .AddComponent(new Transform3D() { Position = new Vector3(40)})
                        .AddComponent(new DirectionalLightProperties())
                        .AddComponent(new DirectionalLightRenderer());
                        
             // Set through the property so the normalized value also reaches
             // DirectionalLightProperties.
             this.Direction = direction;
            }
        #endregion
    }
}
