using System;
using System.Runtime.InteropServices;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Graphics.VertexFormats;

namespace WaveEngine.Materials
{
    /// <summary>
    /// RimLight Material
    /// </summary>
    public class RimLightMaterial : Material
    {
        #region Fields
        /// <summary>
        /// The shader technique descriptors.
        /// </summary>
        private static ShaderTechnique[] techniques = new ShaderTechnique[] 
        { 
            new ShaderTechnique("RimLight", "RimLightvsRimLight", "RimLightpsRimLight", VertexPositionNormal.VertexFormat),
            new ShaderTechnique("RimLightTexture", "RimLightvsRimLightTexture", "RimLightpsRimLightTexture", VertexPositionNormalTexture.VertexFormat),
        };

        /// <summary>
        /// The diffuse map path
        /// </summary>
        private string diffuseMap;

        /// <summary>
        /// The current shader parameter values.
        /// </summary>
        private RimLightEffectParameters shaderParameters;

        /// <summary>
        /// The shader parameters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 96)]
        private struct RimLightEffectParameters
        {
            /// <summary>
            /// The fields are sequential and end at 88 bytes; Size = 96 rounds the struct up to six
            /// 16-byte rows. Reordering fields changes the byte offsets sent to the device.
            /// </summary>
            public Vector3 EyePosition;
            public Vector4 DiffuseColor;

            public Vector3 AmbientLightColor;
            public float RimStart;

            public Vector3 RimColor;
            public float RimEnd;

            public Vector3 LightDirection;
            public float RimMultiplier;
            
            public Vector3 LightColor;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the shader technique name
        /// </summary>
        /// <value>
        /// Technique name
        /// </value>
        public override string CurrentTechnique
        {
            // The textured technique needs VertexPositionNormalTexture vertices, while the plain
            // one takes VertexPositionNormal. The mesh must match this flag.
            get 
            {
                if (this.TextureEnabled)
                {
                    return techniques[1].Name;
                }
                else
                {
                    return techniques[0].Name;
                }
            }
        }

        /// <summary>
        /// Gets the diffuse texture
        /// </summary>
        /// <value>
        /// The diffuse texture
        /// </value>
        public Texture Texture { get; private set; }

        /// <summary>
        /// Gets wether the diffuse texture is enabled or not
        /// </summary>
        /// <value>
        /// <c>true</c> if the texture map is used to obtain the diffuse color; otherwise, <c>false</c>.
        /// </value>
        public bool TextureEnabled { get; set; }

        /// <summary>
        /// Gets or sets the diffuse color.
        /// </summary>
        /// <value>
        /// The diffuse color.
        /// </value>
        public Color DiffuseColor { get; set; }

        /// <summary>
        /// Gets or sets the eye position.
        /// </summary>
        /// <value>
        /// The eye position.
        /// </value>
        public Vector3 EyePosition { get; set; }

        /// <summary>
        /// Gets or sets the ambient color.
        /// </summary>
        /// <value>
        /// The ambient color.
        /// </value>
        public Color AmbientLightColor { get; set; }

        /// <summary>
        /// Gets or sets the rim start.
        /// </summary>
        /// <value>
        /// The rim start.
        /// </value>
        public float RimStart { get; set; }

        /// <summary>
        /// Gets or sets the color of the rim.
        /// </summary>
        /// <value>
        /// The color of the rim.
        /// </value>
        public Color RimColor { get; set; }

        /// <summary>
        /// Gets or sets the rim end.
        /// </summary>
        /// <value>
        /// The rim end.
        /// </value>
        public float RimEnd { get; set; }

        /// <summary>
        /// Gets or sets the light direction.
        /// </summary>
        /// <value>
        /// The light direction.
        /// </value>
        public Vector3 LightDirection { get; set; }

        /// <summary>
        /// Gets or sets the rim multiplier.
        /// </summary>
        /// <value>
        /// The rim multiplier.
        /// </value>
        public float RimMultiplier { get; set; }

        /// <summary>
        /// Gets or sets the color of the light.
        /// </summary>
        /// <value>
        /// The color of the light.
        /// </value>
        public Color LightColor { get; set; }
        #endregion

        #region Initialize

        /// <summary>
        /// Initializes a new instance of the <see cref="RimLightMaterial" /> class.
        /// </summary>
        public RimLightMaterial()
            :this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RimLightMaterial" /> class.
        /// </summary>
        /// <param name="diffuseMap">The diffuse map file path</param>
        public RimLightMaterial(string diffuseMap)
            :base(DefaultLayers.Opaque)
        {
            // Normalising (1, 1, 1) gives about (0.577, 0.577, 0.577), the default LightDirection.
            Vector3 lightDirection = Vector3.One;
            lightDirection.Normalize();

            // An empty path, as passed by the parameterless constructor, leaves the material
            // untextured. The texture itself is loaded only in Initialize.
            this.diffuseMap = diffuseMap;
            this.Texture = null;

            this.DiffuseColor = Color.White;
            this.EyePosition = Vector3.Zero;
            this.AmbientLightColor = Color.DarkGray;
            this.RimStart = 0.4f;
            this.RimColor = Color.White;
            this.RimEnd = 1;
            this.LightDirection = lightDirection;
            this.RimMultiplier = 0.9f;
            this.LightColor = Color.Gray;

            this.shaderParameters = new RimLightEffectParameters();
            this.Parameters = this.shaderParameters;

            this.InitializeTechniques(techniques);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Called when [load content].
        /// </summary>
        /// <param name="assets">The assets.</param>
        public override void Initialize(AssetsContainer assets)
        {
            // TextureEnabled is switched on only here, after a texture has been loaded from a
            // non-empty path; the constructor never sets it.
            if (!string.IsNullOrEmpty(this.diffuseMap))
            {
                this.Texture = assets.LoadAsset<Texture2D>(this.diffuseMap);
                this.TextureEnabled = true;
            }
        }

        /// <summary>
        /// Sets the parameters material.
        /// </summary>
        /// <param name="cached">if set to  parameters didnt changed.</param>
        public override void SetParameters(bool cached)
        {
            base.SetParameters(cached);

            if (!cached)
            {
                // The diffuse colour keeps its alpha as a Vector4, while the other colours go
                // through ToVector3 and drop it.
                this.DiffuseColor.ToVector4(ref this.shaderParameters.DiffuseColor);
                this.AmbientLightColor.ToVector3(ref this.shaderParameters.AmbientLightColor);

                this.shaderParameters.EyePosition = this.renderManager.Camera.Position;
                this.shaderParameters.RimStart = this.RimStart;
                this.RimColor.ToVector3(ref this.shaderParameters.RimColor);
                this.shaderParameters.RimEnd = this.RimEnd;
                this.shaderParameters.LightDirection = this.LightDirection;
                this.shaderParameters.RimMultiplier = this.RimMultiplier;
                this.LightColor.ToVector3(ref this.shaderParameters.LightColor);
                // This is reassigned after every field is written so that Parameters holds the
                // updated struct.
                this.Parameters = this.shaderParameters;

                // Slot 0 is bound only for the textured technique; the untextured one binds no
                // texture here.
                if (this.TextureEnabled)
                {
                    this.graphicsDevice.SetTexture(this.Texture, 0);
                }
            }
        }
        #endregion
    }
}
