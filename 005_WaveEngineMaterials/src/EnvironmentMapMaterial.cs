using System;
using System.Linq;
using System.Runtime.InteropServices;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Graphics.VertexFormats;

namespace WaveEngine.Materials
{
    /// <summary>
    /// EnvironmentMap material.
    /// </summary>
    public class EnvironmentMapMaterial : Material
    {
        #region Fields

        /// <summary>
        /// The shader technique descriptors.
        /// </summary>
        private static ShaderTechnique[] techniques = new ShaderTechnique[] 
        { 
            new ShaderTechnique("EnvironmentMap", "EnvironmentMapvsEnvironmentMap", "EnvironmentMappsEnvironmentMap", VertexPositionNormalTexture.VertexFormat),
            new ShaderTechnique("EnvironmentMapFresnel", "EnvironmentMapvsEnvironmentMapFresnel", "EnvironmentMappsEnvironmentMap", VertexPositionNormalTexture.VertexFormat),
            new ShaderTechnique("EnvironmentMapLighting", "EnvironmentMapvsEnvironmentMapLighting", "EnvironmentMappsEnvironmentMapLighting", VertexPositionNormalTexture.VertexFormat),
            new ShaderTechnique("EnvironmentMapFresnelLighting", "EnvironmentMapvsEnvironmentMapFresnelLighting", "EnvironmentMappsEnvironmentMapLighting", VertexPositionNormalTexture.VertexFormat),
        };

        /// <summary>
        /// Diffuse texture path.
        /// </summary>
        private string diffuseMapPath;

        /// <summary>
        /// Diffuse EnvironmentMap path.
        /// </summary>
        private string environmentMapPath;

        /// <summary>
        /// The current shader parameter values.
        /// </summary>
        private EnvironmentMapEffectParameters shaderParameters;

        /// <summary>
        /// The shader parameters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 80)]
        private struct EnvironmentMapEffectParameters
        {
            /// <summary>
            /// Fields are laid out in declaration order in 16-byte rows, each Vector3 followed by a
            /// float. That puts EyePosition at offset 0, AmbientLightColor at 16, DiffuseColor at
            /// 32 and Light at 48. Reordering or resizing a field shifts every later offset the
            /// device receives.
            /// </summary>
            public Vector3 EyePosition;
            public float FresnelFactor;

            public Vector3 AmbientLightColor;
            public float EnvironmentMapAmount;

            public Vector3 DiffuseColor;
            public float SpecularPower;

            public DirectionalLightStruct Light;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets current technique.
        /// </summary>
        /// <value>
        /// The current technique.
        /// </value>
        public override string CurrentTechnique
        {
            // The technique index works as a bit mask: bit 0 for the fresnel term, bit 1 for
            // lighting. With both enabled it is 1 + 2 = 3, EnvironmentMapFresnelLighting, so the
            // order of the techniques array must follow this mask.
            get
            {
                int techniqueOffset = 0;

                // Besides picking the technique, this getter copies the fresnel factor and the
                // first directional light into shaderParameters. SetParameters writes neither of
                // them.
                if (this.FresnelFactorEnabled)
                {
                    techniqueOffset = techniqueOffset + 1;
                    this.shaderParameters.FresnelFactor = this.FresnelFactor;
                }

                if (this.LightingEnabled)
                {
                    techniqueOffset = techniqueOffset + 2;
                    // With no directional light in the scene, Light keeps its previous value,
                    // which is zeroed at construction.
                    if (this.renderManager.DirectionalLights.Any())
                    {
                        DirectionalLightProperties light = this.renderManager.DirectionalLights.First();
                        this.shaderParameters.Light = light.DirectionalLightStruct;
                    }
                }

                return techniques[techniqueOffset].Name; 
            } 
        }

        /// <summary>
        /// Gets the texture.
        /// </summary>
        /// <value>
        /// The texture.
        /// </value>
        public Texture Texture { get; private set; }
        
        /// <summary>
        /// Gets the environment map.
        /// </summary>
        /// <value>
        /// The environment map.
        /// </value>
        public TextureCube EnvironmentMap { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [enable lights].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable lights]; otherwise, <c>false</c>.
        /// </value>
        public bool LightingEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [enable fresnel].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable fresnel]; otherwise, <c>false</c>.
        /// </value>
        public bool FresnelFactorEnabled { get; set; }

        /// <summary>
        /// Gets or sets the color of the ambient light.
        /// </summary>
        /// <value>
        /// The color of the ambient light.
        /// </value>
        public Color AmbientLightColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the diffuse.
        /// </summary>
        /// <value>
        /// The color of the diffuse.
        /// </value>
        public Color DiffuseColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the specular.
        /// </summary>
        /// <value>
        /// The color of the specular.
        /// </value>
        public Color SpecularColor { get; set; }

        /// <summary>
        /// Gets or sets the specular power.
        /// </summary>
        /// <value>
        /// The specular power.
        /// </value>
        public float SpecularPower { get; set; }

        /// <summary>
        /// Gets or sets the sky light.
        /// </summary>
        /// <value>
        /// The sky light.
        /// </value>
        public DirectionalLightStruct SkyLight { get; set; }

        /// <summary>
        /// Gets or sets the fresnel factor.
        /// </summary>
        /// <value>
        /// The fresnel factor.
        /// </value>
        public float FresnelFactor { get; set; }

        /// <summary>
        /// Gets or sets the environment map amount.
        /// </summary>
        /// <value>
        /// The environment map amount.
        /// </value>
        public float EnvironmentMapAmount { get; set; }
        #endregion

        #region Initialize

        /// <summary>
        /// Initializes a new instance of the <see cref="EnvironmentMapMaterial" /> class.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="environmentMap">The environment map.</param>
        public EnvironmentMapMaterial(Texture texture, TextureCube environmentMap)
            : this(texture, environmentMap, DefaultLayers.Opaque)
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnvironmentMapMaterial" /> class.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="environmentMap">The environment map.</param>
        /// <param name="layerType">Type of the layer.</param>
        public EnvironmentMapMaterial(Texture texture, TextureCube environmentMap, Type layerType)
            : this(layerType)
        { 
            // These override the private constructor's 0.25 and 0.5. A material built from
            // textures starts with Fresnel 0 and full environment amount, while one built from
            // paths keeps the defaults. FresnelFactorEnabled stays true either way.
            this.Texture = texture;
            this.EnvironmentMap = environmentMap;
            this.DiffuseColor = Color.White;
            this.SpecularColor = Color.Black;
            this.AmbientLightColor = Color.Black;
            this.FresnelFactor = 0.0f;
            this.EnvironmentMapAmount = 1.0f;
        }

        /// <summary>
        /// Constructor to use it in WaveContentPipeline
        /// </summary>
        /// <param name="diffuseMap">The diffuse map texture path</param>
        /// <param name="environmentMap">Environment map source file name.</param>
        public EnvironmentMapMaterial(string diffuseMap, string environmentMap)
            : this(diffuseMap, environmentMap, DefaultLayers.Opaque)
        { 
        }

        /// <summary>
        /// Constructor to use it in WaveContentPipeline
        /// </summary>
        /// <param name="diffuseMap">The diffuse map texture path</param>
        /// <param name="environmentMap">Environment map source file name.</param>
        /// <param name="layerType">Type of the layer.</param>
        public EnvironmentMapMaterial(string diffuseMap, string environmentMap, Type layerType)
            : this(layerType)
        { 
            // Texture and EnvironmentMap stay null until Initialize loads them from these paths.
            this.diffuseMapPath = diffuseMap;
            this.environmentMapPath = environmentMap;
            this.DiffuseColor = Color.White;
            this.SpecularColor = Color.Black;
            this.AmbientLightColor = Color.Black;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnvironmentMapMaterial" /> class.
        /// </summary>
        /// <param name="layerType">The layer where we want to draw.</param>
        private EnvironmentMapMaterial(Type layerType)
            :base(layerType)
        {
            // These defaults are shared by both public constructors, which may replace some of
            // them afterwards.
            this.FresnelFactor = 0.25f;
            this.EnvironmentMapAmount = 0.5f;
            this.SpecularPower = 64;
            this.FresnelFactorEnabled = true;
            this.LightingEnabled = false;

            this.shaderParameters = new EnvironmentMapEffectParameters();
            // Parameters starts as the zeroed struct; real values are written in SetParameters
            // whenever it is called with cached false.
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
            // A texture is loaded only when none was passed in and a path exists. The texture
            // constructor therefore never loads here, and an empty path leaves the texture null.
            if (this.Texture == null && !string.IsNullOrEmpty(this.diffuseMapPath))
            {
                this.Texture = assets.LoadAsset<Texture2D>(this.diffuseMapPath);
            }

            if (this.EnvironmentMap == null && !string.IsNullOrEmpty(this.environmentMapPath))
            {
                this.EnvironmentMap = assets.LoadAsset<TextureCube>(this.environmentMapPath);
            }
        }

        /// <summary>
        /// Sets the matrices.
        /// </summary>
        /// <param name="cached">if set to  parameters didn't changed.</param>
        public override void SetParameters(bool cached)
        {
            // Base runs first even when cached; with cached set, nothing below is rewritten.
            base.SetParameters(cached);

            if (!cached)
            { 
                this.AmbientLightColor.ToVector3(ref this.shaderParameters.AmbientLightColor);

                this.DiffuseColor.ToVector3(ref this.shaderParameters.DiffuseColor);
                this.shaderParameters.SpecularPower = this.SpecularPower;

                this.shaderParameters.EyePosition = this.renderManager.Camera.Position;

                this.shaderParameters.EnvironmentMapAmount = this.EnvironmentMapAmount;

                // This is reassigned after the fields change so that Parameters holds the updated
                // struct.
                this.Parameters = this.shaderParameters;

                // Slot 0 takes the diffuse texture and slot 1 the cube map. A null texture is
                // simply not bound by this material.
                if (this.Texture != null)
                {
                    this.graphicsDevice.SetTexture(this.Texture, 0);
                }

                if (this.EnvironmentMap != null)
                {
                    this.graphicsDevice.SetTexture(this.EnvironmentMap, 1);
                }
            }
        }
        #endregion
    }
}
