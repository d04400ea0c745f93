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
    /// ToonShading Material
    /// </summary>
    public class ToonShadingMaterial : Material
    {
        #region Fields
        /// <summary>
        /// The shader technique descriptors.
        /// </summary>
        private static ShaderTechnique[] techniques = new ShaderTechnique[] 
        { 
            new ShaderTechnique("ToonShading", "ToonShadingvsToonShading", "ToonShadingpsToonShading", VertexPositionNormal.VertexFormat),
            new ShaderTechnique("ToonShadingTexture", "ToonShadingvsToonShadingTexture", "ToonShadingpsToonShadingTexture", VertexPositionNormalTexture.VertexFormat),
        };

        /// <summary>
        /// The DiffuseMap file path
        /// </summary>
        private string diffuseMap;

        /// <summary>
        /// The DiffuseRamp file path
        /// </summary>
        private string diffuseRamp;

        /// <summary>
        /// The current shader parameter values.
        /// </summary>
        private ToonShadingEffectParameters shaderParameters;

        /// <summary>
        /// The shader parameters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 48)]
        private struct ToonShadingEffectParameters
        {
            /// <summary>
            /// EyePosition and EdgeThreshold fill the first 16 bytes and DiffuseColor the next 16.
            /// LightDirection's 12 bytes are padded by Size = 48 to a full third row.
            /// </summary>
            public Vector3 EyePosition;
            public float EdgeThreshold;

            public Vector4 DiffuseColor;

            public Vector3 LightDirection;   
        } 

        #endregion

        #region Properties

        /// <summary>
        /// Gets the shader technique name
        /// </summary>
        /// <value>
        /// The name of the current technique
        /// </value>
        public override string CurrentTechnique
        {
            // The textured variant uses VertexPositionNormalTexture and the plain one
            // VertexPositionNormal, so the mesh must match the flag.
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
        /// Gets the diffuse map texture
        /// </summary>
        /// <value>
        /// The diffuse texture
        /// </value>
        public Texture DiffuseTexture { get; private set; }

        /// <summary>
        /// Gets the diffuse ramp texture
        /// </summary>
        /// <value>
        /// The diffuse ramp texture
        /// </value>
        public Texture DiffuseRampTexture { get; private set; }

        /// <summary>
        /// Gets or sets wether the diffuse texture is enabled or not
        /// </summary>
        /// <value>
        /// <c>true</c> if the texture map is used to obtain the diffuse color; otherwise, <c>false</c>.
        /// </value>
        public bool TextureEnabled { get; set; }

        /// <summary>
        /// Gets or sets the edge threshold.
        /// </summary>
        /// <value>
        /// The edge threshold.
        /// </value>
        public float EdgeThreshold { get; set; }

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
        /// Gets or sets the light direction.
        /// </summary>
        /// <value>
        /// The light direction.
        /// </value>
        public Vector3 LightDirection { get; set; }
        #endregion

        #region Initialize

        /// <summary>
        /// Initializes a new instance of the <see cref="ToonShadingMaterial" /> class.
        /// </summary>
        /// <param name="diffuseMap">The diffuse map file path</param>
        /// <param name="diffuseRamp">The diffuse ramp file path</param>
        public ToonShadingMaterial(string diffuseMap, string diffuseRamp)
            :base(DefaultLayers.Opaque)
        {
            // Normalising (1, 1, 1) gives about (0.577, 0.577, 0.577), the default LightDirection.
            Vector3 lightDirection = Vector3.One;
            lightDirection.Normalize();

            // The ramp texture is mandatory and is bound on every SetParameters call, so a null or
            // empty path throws here.
            if (string.IsNullOrEmpty(diffuseRamp))
            {
                throw new ArgumentException("DiffuseRamp texture cannot be empty");
            }

            this.diffuseMap = diffuseMap;
            this.diffuseRamp = diffuseRamp;

            this.DiffuseTexture = null;
            this.DiffuseColor = Color.White;
            this.EyePosition = Vector3.Zero;
            this.LightDirection = lightDirection;
            this.EdgeThreshold = 0.3f;

            this.shaderParameters = new ToonShadingEffectParameters();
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
            // The diffuse texture is optional. TextureEnabled is switched on only when a diffuse
            // path was given and its texture loaded.
            if (!string.IsNullOrEmpty(this.diffuseMap))
            {
                this.DiffuseTexture = assets.LoadAsset<Texture2D>(this.diffuseMap);
                this.TextureEnabled = true;
            }

            // The ramp is always loaded, since the constructor guaranteed its path.
            this.DiffuseRampTexture = assets.LoadAsset<Texture2D>(this.diffuseRamp);
        }

        /// <summary>
        /// Sets the parameters material.
        /// </summary>
        /// <param name="cached">if set to  parameters didnt changed.</param>
        public override void SetParameters(bool cached)
        {
            base.SetParameters(cached);

            // Nothing below runs when cached.
            if (!cached)
            {
                this.shaderParameters.EdgeThreshold = this.EdgeThreshold;
                this.DiffuseColor.ToVector4(ref this.shaderParameters.DiffuseColor);
                this.shaderParameters.EyePosition = this.renderManager.Camera.Position;
                this.shaderParameters.LightDirection = this.LightDirection;
                this.Parameters = this.shaderParameters;

                if (this.TextureEnabled)
                {
                    this.graphicsDevice.SetTexture(this.DiffuseTexture, 0);
                }

                // The ramp goes to slot 1 for both techniques; slot 0 carries the diffuse texture
                // only when it is enabled.
                this.graphicsDevice.SetTexture(this.DiffuseRampTexture, 1);
            }
        }
        #endregion
    }
}
