using System.Linq;
using System.Runtime.InteropServices;
using WaveEngine.Common;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using System;

namespace WaveEngine.Materials
{
    /// <summary>
    /// Device independent material for 3D. It defines basic lighting effect.
    /// </summary>
    public class BasicMaterial : Material
    {
        /// <summary>
        /// The shaders techniques
        /// </summary>
        private static ShaderTechnique[] techniques = new ShaderTechnique[]
        {
            // NONE techniques
            new ShaderTechnique(
                "BasicEffectDiffuseColor",
                "BasicEffectvsDiffuseColor",
                "BasicEffectpsDiffuseColor",
                VertexPosition.VertexFormat),
            new ShaderTechnique(
                "BasicEffectVertexColor",
                "BasicEffectvsVertexColor",
                "BasicEffectpsVertexColor",
                VertexPositionColor.VertexFormat),
            new ShaderTechnique(
                "BasicEffectDiffuseColorTexture",
                "BasicEffectvsDiffuseColorTexture",
                "BasicEffectpsDiffuseColorTexture",
                VertexPositionTexture.VertexFormat),
            new ShaderTechnique(
                "BasicEffectVertexColorTexture",
                "BasicEffectvsVertexColorTexture",
                "BasicEffectpsVertexColorTexture",
                VertexPositionColorTexture.VertexFormat),

            // LIGHTING techniques
            new ShaderTechnique(
                "BasicEffectDiffuseColorLighting",
                "BasicEffectvsDiffuseColorLighting",
                "BasicEffectpsDiffuseColorLighting",
                VertexPositionNormal.VertexFormat),
            new ShaderTechnique(
                "BasicEffectVertexColorLighting",
                "BasicEffectvsVertexColorLighting",
                "BasicEffectpsVertexColorLighting",
                VertexPositionNormalColor.VertexFormat),
            new ShaderTechnique(
                "BasicEffectDiffuseColorTextureLighting",
                "BasicEffectvsDiffuseColorTextureLighting",
                "BasicEffectpsDiffuseColorTextureLighting",
                VertexPositionNormalTexture.VertexFormat),
            new ShaderTechnique(
                "BasicEffectVertexColorTextureLighting",
                "BasicEffectvsVertexColorTextureLighting",
                "BasicEffectpsVertexColorTextureLighting",
                VertexPositionNormalColorTexture.VertexFormat),

            // IBL techniques
            null,
            null,
            null,
            null,
            new ShaderTechnique(
                "BasicEffectDiffuseColorIBL",
                "BasicEffectvsDiffuseColorLighting",
                "BasicEffectpsDiffuseColorIBL",
                VertexPositionNormal.VertexFormat),
            new ShaderTechnique(
                "BasicEffectVertexColorIBL",
                "BasicEffectvsVertexColorLighting",
                "BasicEffectpsVertexColorIBL",
                VertexPositionNormalColor.VertexFormat),
            new ShaderTechnique(
                "BasicEffectDiffuseColorTextureIBL",
                "BasicEffectvsDiffuseColorTextureLighting",
                "BasicEffectpsDiffuseColorTextureIBL",
                VertexPositionNormalTexture.VertexFormat),
            new ShaderTechnique(
                "BasicEffectVertexColorTextureIBL",
                "BasicEffectvsVertexColorTextureLighting",
                "BasicEffectpsVertexColorTextureIBL",
                VertexPositionNormalColorTexture.VertexFormat),

            // NONE - DISCARD TEXTURE TECHNIQUES
            null,
            null,
            new ShaderTechnique(
                "BasicEffectDiffuseColorTextureDiscard",
                "BasicEffectvsDiffuseColorTexture",
                "BasicEffectpsDiffuseColorTextureDiscard",
                VertexPositionTexture.VertexFormat),
            new ShaderTechnique(
                "BasicEffectVertexColorTextureDiscard",
                "BasicEffectvsVertexColorTexture",
                "BasicEffectpsVertexColorTextureDiscard",
                VertexPositionColorTexture.VertexFormat),
            
            null,
            null,
            new ShaderTechnique(
                "BasicEffectDiffuseColorTextureLightingDiscard",
                "BasicEffectvsDiffuseColorTextureLighting",
                "BasicEffectpsDiffuseColorTextureLightingDiscard",
                VertexPositionNormalTexture.VertexFormat),
            new ShaderTechnique(
                "BasicEffectVertexColorTextureLightingDiscard",
                "BasicEffectvsVertexColorTextureLighting",
                "BasicEffectpsVertexColorTextureLightingDiscard",
                VertexPositionNormalColorTexture.VertexFormat),

            // IBL - DISCARD TEXTURE TECHNIQUES
            null,
            null,
            null,
            null,
            null,
            null,
            new ShaderTechnique(
                "BasicEffectDiffuseColorTextureIBLDiscard",
                "BasicEffectvsDiffuseColorTextureLighting",
                "BasicEffectpsDiffuseColorTextureIBLDiscard",
                VertexPositionNormalTexture.VertexFormat),
            new ShaderTechnique(
                "BasicEffectVertexColorTextureIBLDiscard",
                "BasicEffectvsVertexColorTextureLighting",
                "BasicEffectpsVertexColorTextureIBLDiscard",
                VertexPositionNormalColorTexture.VertexFormat),
            new ShaderTechnique(
                "BasicEffectDiffuseColorTextureVideo",
                "BasicEffectvsDiffuseColorTextureVideo",
                "BasicEffectpsDiffuseColorTextureVideo",
                VertexPositionNormalColorTexture.VertexFormat),
        };

        /// <summary>
        /// The path to the diffuse map
        /// </summary>
        private string diffuseMap;

        /// <summary>
        /// The path to the cube map
        /// </summary>
        private string cubeMap;

        /// <summary>
        /// The material parameters that are passed to the effect.
        /// </summary>
        private BasicEffectParameters shaderParameters;

        /// <summary>
        /// Gets or sets a value indicating whether vertex colors are enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if vertex colors are enabled; otherwise, <c>false</c>.
        /// </value>
        public bool VertexColorEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the texture is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if the texture is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool TextureEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether lighting is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if lighting is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool LightingEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [image based lighting enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [image based lighting enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool ImageBasedLightingEnabled { get; set; }

        /// <summary>
        /// Gets the texture.
        /// </summary>
        /// <value>The texture.</value>
        public Texture Texture { get; private set; }

        /// <summary>
        /// Gets the cube map lighting.
        /// </summary>
        /// <value>The cube map lighting.</value>
        public TextureCube CubeMapLighting { get; private set; }

        #region Shader Parameters

        /// <summary>
        /// Gets or sets the color of the ambient light.
        /// </summary>
        /// <value>The color of the ambient light.</value>
        public Color AmbientLightColor { get; set; }

        /// <summary>
        /// Gets or sets the diffuse color.
        /// </summary>
        /// <value>The diffuse color.</value>
        public Color DiffuseColor { get; set; }

        /// <summary>
        /// Gets or sets the alpha channel of the material.
        /// </summary>
        /// <value>The alpha value.</value>
        public float Alpha { get; set; }

        /// <summary>
        /// Gets or sets the reference alpha used in the texture discard technique.
        /// </summary>
        /// <value>The reference alpha.</value>
        public float ReferenceAlpha { get; set; }

        /// <summary>
        /// Gets or sets the specular power.
        /// </summary>
        /// <value>The specular power value.</value>
        public float SpecularPower { get; set; }

        /// <summary>
        /// Gets or sets the light.
        /// </summary>
        /// <value>The light.</value>
        public DirectionalLightProperties Light { get; set; }
        #endregion

        /// <summary>
        /// Gets the name of the current technique.
        /// </summary>
        public override string CurrentTechnique
        {
            get 
            {
                // Any texture that is a video texture overrides the flag based selection below.
                if (this.VideoTexture == null)
                {
                    int indexTechnique = 0;

                    // Set the corresponding technique depending of the shader capabilities
                    if (this.VertexColorEnabled)
                    {
                        indexTechnique++;
                    }

                    if (this.TextureEnabled)
                    {
                        indexTechnique += 2;

                        if (this.ReferenceAlpha < 1.0f)
                        {
                            // Discard is only reachable with a texture, so the untextured slots of
                            // the discard blocks in the table stay null.
                            indexTechnique += 16;
                        }
                    }

                    if (this.LightingEnabled)
                    {
                        indexTechnique += 4;

                        // Indices 8 to 11 are null, so image based lighting is never selected
                        // without lighting; the 4 added above always comes first.
                        if (this.ImageBasedLightingEnabled)
                        {
                            // Image based lighting only counts when lighting is enabled; on its
                            // own it leaves the index unchanged.
                            indexTechnique += 8;
                        }
                    }

                    // The index is a bit field into the techniques table: 1 for vertex color, 2
                    // for texture, 4 for lighting, 8 for image based lighting and 16 for alpha
                    // discard. For example, vertex color with a texture, lighting and a reference
                    // alpha of 0.5 gives 1 + 2 + 4 + 16 = 23, the vertex color texture lighting
                    // discard technique. Combinations that land on a null slot, such as image
                    // based lighting with texture disabled but discard requested, would throw
                    // here.
                    return techniques[indexTechnique].Name;
                }
                else
                {
                    // The video technique is the last entry of the table and ignores every other
                    // flag, so it must stay at the end when techniques are added.
                    return techniques[techniques.Length - 1].Name;
                }
            }
        }

        /// <summary>
        /// Gets the current video texture. If the texture is not a video texture it will be null.
        /// </summary>
        /// <value>The current video texture.</value>
        public VideoTexture VideoTexture
        {
            get 
            {
                 // Null both when there is no texture and when the texture is not a video texture.
                 return this.Texture as VideoTexture;
            }
        }
     
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        public BasicMaterial()
            : this(DefaultLayers.Opaque)
        {
            // Set after the chained constructor so an untextured default material draws with per
            // vertex colors.
            this.VertexColorEnabled = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        /// <param name="texture">The texture.</param>
        public BasicMaterial(Texture texture)
            : this(texture, null, DefaultLayers.Opaque)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="layerType">Type of the layer.</param>
        public BasicMaterial(Texture texture, Type layerType)
            : this(texture, null, layerType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="cubeMapLighting">The cube map texture.</param>
        /// <param name="layerType">Type of the layer.</param>
        public BasicMaterial(Texture texture, TextureCube cubeMapLighting, Type layerType)
            : this(layerType)
        {
            this.Texture = texture;
            this.CubeMapLighting = cubeMapLighting;
            this.TextureEnabled = true;
            // White leaves the texture colors unchanged when they are multiplied by the diffuse
            // color.
            this.DiffuseColor = Color.White;
            // Vertex colors are turned off because this material takes its color from the texture
            // modulated by a white diffuse color.
            this.VertexColorEnabled = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        /// <param name="diffuseMap">The diffuse map.</param>
        public BasicMaterial(string diffuseMap)
            : this(diffuseMap, DefaultLayers.Opaque)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        /// <param name="diffuseMap">The texture.</param>
        /// <param name="layerType">Type of the layer.</param>
        public BasicMaterial(string diffuseMap, Type layerType)
            : this(layerType)
        {
            this.diffuseMap = diffuseMap;
            this.DiffuseColor = Color.White;
            // TextureEnabled is not set here; it becomes true only when Initialize loads the
            // diffuse map.
            this.VertexColorEnabled = false;
        }
      
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        /// <param name="diffuseMap">The diffuse map.</param>
        /// <param name="cubeMapLighting">The cube map lighting.</param>
        public BasicMaterial(string diffuseMap, string cubeMapLighting)
            : this(DefaultLayers.Opaque)
        {
            this.diffuseMap = diffuseMap;
            this.cubeMap = cubeMapLighting;
            this.DiffuseColor = Color.White;
            // The cube map is only loaded in Initialize, and image based lighting still has to be
            // enabled separately.
            this.VertexColorEnabled = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        /// <param name="diffuseColor">Color of the diffuse.</param>
        public BasicMaterial(Color diffuseColor)
            : this(diffuseColor, string.Empty, DefaultLayers.Opaque)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        /// <param name="diffuseColor">Color of the diffuse.</param>
        /// <param name="layerType">Type of the layer.</param>
        public BasicMaterial(Color diffuseColor, Type layerType)
            : this(diffuseColor, string.Empty, layerType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        /// <param name="diffuseColor">Color of the diffuse.</param>
        /// <param name="cubeMapLighting">The cube map lighting.</param>
        /// <param name="layerType">Type of the layer.</param>
        public BasicMaterial(Color diffuseColor, string cubeMapLighting, Type layerType)
            : this(layerType)
        {
            this.DiffuseColor = diffuseColor;
            this.cubeMap = cubeMapLighting;
            this.VertexColorEnabled = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial" /> class.
        /// </summary>
        /// <param name="layerType">Type of the layer.</param>
        private BasicMaterial(Type layerType)
            : base(layerType)
        {
            // Defaults shared by every public constructor; they run before the constructor body
            // that called this one.
            this.LightingEnabled = false;
            this.Alpha = 1.0f;
            // A reference alpha of 1 keeps the discard techniques off until a value below 1 is
            // set.
            this.ReferenceAlpha = 1.0f;
            this.SpecularPower = 64; 
            this.shaderParameters = new BasicEffectParameters();
            // Parameters must be assigned before InitializeTechniques so the techniques are built
            // with the parameter block in place.
            this.Parameters = this.shaderParameters;
            this.InitializeTechniques(techniques);
        }

        /// <summary>
        /// Invoked when the component has been activated.
        /// </summary>
        /// <param name="assets">Dependant assets contaniner.</param>
        public override void Initialize(AssetsContainer assets)
        {
            // Load diffuse map if exists
            if (!string.IsNullOrEmpty(this.diffuseMap))
            {
                // The path is loaded from the container at hand every time, so a material kept
                // from an earlier device takes this one's texture; a texture passed in a
                // constructor has no path.
                this.Texture = assets.LoadAsset<Texture2D>(this.diffuseMap);
                this.TextureEnabled = true;
            }

            if (this.CubeMapLighting == null && !string.IsNullOrEmpty(this.cubeMap))
            {
                this.CubeMapLighting = assets.LoadAsset<TextureCube>(this.cubeMap);
            }
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="cached">if set to <c>true</c> parameters are cached.</param>
        public override void SetParameters(bool cached)
        {
            base.SetParameters(cached);

            if (!cached)
            {
                // Without any directional light the previous light values stay in the parameter
                // block; only the first light is used.
                if (this.LightingEnabled && this.renderManager.DirectionalLights.Any())
                {
                    this.Light = this.renderManager.DirectionalLights.First();
                    this.shaderParameters.Light = this.Light.DirectionalLightStruct;
                }

                this.shaderParameters.Alpha = this.Alpha;
                // Colors are written as Vector3, so their alpha channel never reaches the shader;
                // opacity comes from Alpha alone.
                this.AmbientLightColor.ToVector3(ref this.shaderParameters.AmbientLightColor);
                this.DiffuseColor.ToVector3(ref this.shaderParameters.DiffuseColor);
                this.shaderParameters.SpecularPower = this.SpecularPower;
                this.shaderParameters.EyePosition = this.renderManager.Camera.Position;

                this.shaderParameters.ReferenceAlpha = this.ReferenceAlpha;

                // The struct is a value type, so it is assigned again after every change for the
                // new values to reach the effect.
                this.Parameters = this.shaderParameters;

                if (this.TextureEnabled && this.Texture != null)
                {
                    // Slot 0 holds the diffuse texture and slot 1 the cube map, matching the
                    // sampler order the pixel shaders expect.
                    this.graphicsDevice.SetTexture(this.Texture, 0);
                }

                // The cube map is bound only under the same conditions that select an image based
                // lighting technique.
                if (this.LightingEnabled && this.ImageBasedLightingEnabled && this.CubeMapLighting != null)
                {
                    this.graphicsDevice.SetTexture(this.CubeMapLighting, 1);
                }
            }
        }

        /// <summary>
        /// Size 80 is four 16 byte rows for the eye, ambient and diffuse groups plus the light
        /// struct; field order must match the shader constant buffer layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 80)]
        private struct BasicEffectParameters
        {
            // Eye
            public Vector3 EyePosition;
            /// <summary>
            /// Each float follows a Vector3 so that every group fills exactly one 16 byte row.
            /// </summary>
            public float ReferenceAlpha;

            // Lighting
            public Vector3 AmbientLightColor;
            public float Alpha;

            public Vector3 DiffuseColor;
            public float SpecularPower;

            public DirectionalLightStruct Light;
        }
    }
}
