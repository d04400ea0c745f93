using System;
using System.Linq;
using System.Runtime.InteropServices;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Materials.VertexFormats;

namespace WaveEngine.Materials
{
    /// <summary>
    /// NormalMapping Material
    /// </summary>
    public class NormalMappingMaterial : Material
    {
        #region Fields
        /// <summary>
        /// The shader technique descriptors.
        /// </summary>
        private static ShaderTechnique[] techniques = new ShaderTechnique[] 
        { 
            new ShaderTechnique("DiffuseMap", "NormalMappingvsDiffuseMap", "NormalMappingpsDiffuseMap", VertexPositionNormalTexture.VertexFormat),
            new ShaderTechnique("NormalMapping", "NormalMappingvsNormalMapping", "NormalMappingpsNormalMapping", VertexNormalMapping.VertexFormat),
            new ShaderTechnique("NormalMappingTexture", "NormalMappingvsNormalMapping", "NormalMappingpsNormalMappingTexture", VertexNormalMapping.VertexFormat),
            new ShaderTechnique("NormalMappingLightMap", "NormalMappingvsNormalMappingLightMap", "NormalMappingpsNormalMappingLightMap", VertexNormalMappingLightMap.VertexFormat),
            new ShaderTechnique("NormalMappingTextureLightMap", "NormalMappingvsNormalMappingLightMap", "NormalMappingpsNormalMappingTextureLightMap", VertexNormalMappingLightMap.VertexFormat),
        };

        /// <summary>
        /// The diffuse map file path
        /// </summary>
        private string diffuseMap;

        /// <summary>
        /// The normal map file path
        /// </summary>
        private string normalMap;

        /// <summary>
        /// The light map file path
        /// </summary>
        private string lightMap;

        /// <summary>
        /// The current shader parameter values.
        /// </summary>
        private NormalMappingEffectParameters shaderParameters;

        /// <summary>
        /// The shader parameters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 80)]
        private struct NormalMappingEffectParameters
        {
            /// <summary>
            /// padding1 fills the fourth float of the AmbientColor row, which keeps DiffuseColor at
            /// offset 32 and Light at 48. Removing it shifts both.
            /// </summary>
            public Vector3 EyePosition;
            public float ReferenceAlpha;

            public Vector3 AmbientColor;
            private float padding1;

            public Vector3 DiffuseColor;
            public float SpecularPower;

            public PointLightStruct Light;
        }

        /// <summary>
        /// The current Light.
        /// </summary>
        private PointLightStruct light;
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
            // TextureEnabled adds 1 and LightMapEnabled adds 2, and the result is then moved one
            // past the DiffuseMap entry. Texture plus light map gives 3 + 1 = 4,
            // NormalMappingTextureLightMap; neither flag gives index 1, NormalMapping.
            get 
            {
                int techniqueOffset = 0;

                if (this.TextureEnabled)
                {
                    techniqueOffset = techniqueOffset + 1;
                }

                if (this.LightMapEnabled)
                {
                    techniqueOffset = techniqueOffset + 2;
                }

                // With normal mapping off, the texture and light map flags are ignored and
                // DiffuseMap is used. That technique takes VertexPositionNormalTexture vertices
                // instead of the tangent-frame formats.
                return this.NormalMappingEnabled ? techniques[techniqueOffset + 1].Name : techniques[0].Name;
            }
        }

        /// <summary>
        /// Gets the diffuse texture
        /// </summary>
        /// <value>
        /// The diffuse texture
        /// </value>
        public Texture DiffuseMap { get; private set; }

        /// <summary>
        /// Gets the NormalMap texture
        /// </summary>
        /// <value>
        /// The NormalMap texture
        /// </value>
        public Texture NormalMap { get; private set; }

        /// <summary>
        /// Gets the LightMap texture
        /// </summary>
        /// <value>
        /// The LightMap texture
        /// </value>
        public Texture LightMap { get; private set; }

        /// <summary>
        /// Gets or sets the ambient color.
        /// </summary>
        /// <value>
        /// The ambient color.
        /// </value>
        public Color AmbientColor { get; set; }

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
        /// Gets or sets the specular power.
        /// </summary>
        /// <value>
        /// The specular power.
        /// </value>
        public float SpecularPower { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [texture enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [texture enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool TextureEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [normal mapping enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [normal mapping enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool NormalMappingEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [LightMap enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [LightMap enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool LightMapEnabled { get; set; }

        /// <summary>
        /// Gets or sets the alpha reference to use in alpha test.
        /// </summary>
        /// <value>
        /// The reference alpha.
        /// </value>
        public float ReferenceAlpha { get; set; }
        #endregion

        #region Initialize

        /// <summary>
        /// Initializes a new instance of the <see cref="NormalMappingMaterial" /> class.
        /// </summary>
        /// <param name="diffuseMap">The diffuse map file path</param>
        /// <param name="normalMap">The normal map file path</param>
        public NormalMappingMaterial(string diffuseMap, string normalMap)
            : this(diffuseMap, normalMap, string.Empty, DefaultLayers.Opaque)
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NormalMappingMaterial" /> class.
        /// </summary>
        /// <param name="diffuseMap">The diffuse map file path</param>
        /// <param name="normalMap">The normal map file path</param>
        /// <param name="layerType">Type of the layer.</param>
        public NormalMappingMaterial(string diffuseMap, string normalMap, Type layerType)
            : this(diffuseMap, normalMap, string.Empty, layerType)
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NormalMappingMaterial" /> class.
        /// </summary>
        /// <param name="diffuseMap">The diffuse map file path</param>
        /// <param name="normalMap">The normal map file path</param>
        /// <param name="lightMap">The LightMap file path</param>
        public NormalMappingMaterial(string diffuseMap, string normalMap, string lightMap)
            : this(diffuseMap, normalMap, lightMap, DefaultLayers.Opaque)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NormalMappingMaterial" /> class.
        /// </summary>
        /// <param name="diffuseMap">The diffuse map file path</param>
        /// <param name="normalMap">The normal map file path</param>
        /// <param name="lightMap">The LightMap file path</param>
        /// <param name="layerType">Type of the layer.</param>
        public NormalMappingMaterial(string diffuseMap, string normalMap, string lightMap, Type layerType)
            :base(layerType)
        {
            // The normal map is the one mandatory texture; a null or empty path throws before any
            // field is set.
            if (string.IsNullOrEmpty(normalMap))
            {
                throw new ArgumentException("Normal map texture cannot be empty");
            }

            this.diffuseMap = diffuseMap;
            this.normalMap = normalMap;
            this.lightMap = lightMap;

            // The feature flags follow the given paths: an empty diffuse or light map path turns
            // that feature off. This in turn chooses the technique and decides what Initialize
            // loads.
            this.NormalMappingEnabled = true;
            this.TextureEnabled = !string.IsNullOrEmpty(diffuseMap);
            this.LightMapEnabled = !string.IsNullOrEmpty(lightMap);

            this.ReferenceAlpha = 1;

            this.SpecularPower = 64;
            this.AmbientColor = Color.Black;
            this.DiffuseColor = Color.White;
            this.EyePosition = Vector3.Zero;
            // These are starting values for the light. SetParameters overwrites all four fields
            // from the first scene point light when one exists.
            this.light = new PointLightStruct()
            {
                Position = new Vector3(0, 0, 10),
                Attenuation = 10f,
                Color = Vector3.One,
                Falloff = 1f,
            };

            this.shaderParameters = new NormalMappingEffectParameters();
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
            // Only enabled maps are loaded, and a disabled map stays null. The normal map is
            // always loaded because the constructor already required its path.
            if (this.TextureEnabled)
            {
                this.DiffuseMap = assets.LoadAsset<Texture2D>(this.diffuseMap);
            }

            if (this.LightMapEnabled)
            {
                this.LightMap = assets.LoadAsset<Texture2D>(this.lightMap);
            }

            this.NormalMap = assets.LoadAsset<Texture2D>(this.normalMap);
        }

        /// <summary>
        /// Sets the parameters material.
        /// </summary>
        /// <param name="cached">if set to  parameters didnt changed.</param>
        public override void SetParameters(bool cached)
        {
            // Nothing below runs when cached.
            base.SetParameters(cached);

            if (!cached)
            {
                this.AmbientColor.ToVector3(ref this.shaderParameters.AmbientColor);
                this.DiffuseColor.ToVector3(ref this.shaderParameters.DiffuseColor);

                this.shaderParameters.EyePosition = this.renderManager.Camera.Position;

                this.shaderParameters.SpecularPower = this.SpecularPower;
                this.shaderParameters.ReferenceAlpha = this.ReferenceAlpha;

                // The slot layout is 0 diffuse, 1 normal map, 2 light map. The normal map is bound
                // for every technique, DiffuseMap included.
                this.graphicsDevice.SetTexture(this.NormalMap, 1);

                // Only the first point light is used. Its position comes from the owner's
                // Transform3D, and its colour, attenuation and falloff from the light itself. With
                // no point lights, the shader light is not touched.
                if (this.renderManager.PointLights.Any())
                {
                    PointLightProperties light = this.renderManager.PointLights.First();

                    this.light.Position = light.Owner.FindComponent<Transform3D>().Position;
                    light.Color.ToVector3(ref this.light.Color);

                    this.light.Attenuation = light.Attenuation;
                    this.light.Falloff = light.Falloff;

                    this.shaderParameters.Light = this.light;
                }

                this.Parameters = this.shaderParameters;

                // Slot 0 is also bound whenever normal mapping is off, because that selects the
                // DiffuseMap technique whatever TextureEnabled says.
                if (this.TextureEnabled || !this.NormalMappingEnabled)
                {
                    this.graphicsDevice.SetTexture(this.DiffuseMap, 0);
                }

                if (this.LightMapEnabled)
                {
                    this.graphicsDevice.SetTexture(this.LightMap, 2);
                }
            }
        }
        #endregion
    }
}
