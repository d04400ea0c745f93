using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Directional lights component used by the rendering mechanism. It's used by the 3D objects that apply
    /// the lighting process with directional lights
    /// </summary>
    public class DirectionalLightProperties : Component
    {
        #region Public Attributes
        private static int instances = 0;

        /// <summary>
        /// The directional light structure
        /// </summary>
        public DirectionalLightStruct DirectionalLightStruct;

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
                return DirectionalLightStruct.Direction; 
            }
            
            set 
            { 
                // Not normalized here; callers such as DirectionalLight normalize before setting.
                DirectionalLightStruct.Direction = value; 
            } 
        }

        private Color color;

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
                return this.color;
            }

            set
            {
                this.color = value;
                // Keeps the struct color, which shaders read, in step with the Color value.
                this.color.ToVector3(ref DirectionalLightStruct.Color);
            }
        }
        #endregion

        #region Construction methods

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectionalLightProperties" /> class
        /// </summary>
        public DirectionalLightProperties() : base("DirectionalLight" + instances++)
        {
            this.DirectionalLightStruct = new DirectionalLightStruct();
            this.color = Color.White;
            // Starts white with direction normalize(1,1,1), about (0.577, 0.577, 0.577).
            this.Color.ToVector3(ref this.DirectionalLightStruct.Color);
            this.DirectionalLightStruct.Direction = Vector3.Normalize(new Vector3(1));
        }
        #endregion
    }
}
