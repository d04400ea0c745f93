using System.Runtime.InteropServices;
using WaveEngine.Common;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Materials.VertexFormats;
using WaveEngine.Common.Graphics;
using System;

namespace WaveEngine.Materials
{
    /// <summary>
    /// Material with two textures
    /// </summary>
    public class DualTextureMaterial : Material
    {
        /// <summary>
        /// The shaders techniques
        /// </summary>
        private static ShaderTechnique[] techniques = new ShaderTechnique[]
        {
            new ShaderTechnique(
                "DualTextureEffect",
                "DualTexturevsDualTexture",
                "DualTexturepsDualTexture",
                VertexPositionNormalDualTexture.VertexFormat),
            new ShaderTechnique(
                "DualTextureEffectVertexColor",
                "DualTexturevsDualTextureVertexColor",
                "DualTexturepsDualTexture",
                VertexPositionNormalColorDualTexture.VertexFormat),
            new ShaderTechnique(
                "DualTextureEffectOffset",
                "DualTexturevsDualTextureOffset",
                "DualTexturepsDualTexture",
                VertexPositionNormalDualTexture.VertexFormat),           
            new ShaderTechnique(
                "DualTextureEffectVertexColorOffset",
                "DualTexturevsDualTextureVertexColorOffset",
                "DualTexturepsDualTexture",
                VertexPositionNormalColorDualTexture.VertexFormat),           
            new ShaderTechnique(
                "DualTextureEffectAdditive",
                "DualTexturevsDualTexture",
                "DualTexturepsDualTextureAdditive",
                VertexPositionNormalDualTexture.VertexFormat),
            new ShaderTechnique(
                "DualTextureEffectVertexColorAdditive",
                "DualTexturevsDualTextureVertexColor",
                "DualTexturepsDualTextureAdditive",
                VertexPositionNormalColorDualTexture.VertexFormat),
            new ShaderTechnique(
                "DualTextureEffectOffsetAdditive",
                "DualTexturevsDualTextureOffset",
                "DualTexturepsDualTextureAdditive",
                VertexPositionNormalDualTexture.VertexFormat),
            new ShaderTechnique(
                "DualTextureEffectVertexColorOffsetAdditive",
                "DualTexturevsDualTextureVertexColorOffset",
                "DualTexturepsDualTextureAdditive",
                VertexPositionNormalColorDualTexture.VertexFormat),
            new ShaderTechnique(
                "DualTextureEffectMask",
                "DualTexturevsDualTexture",
                "DualTexturepsDualTextureMask",
                VertexPositionNormalDualTexture.VertexFormat),
            new ShaderTechnique(
                "DualTextureEffectVertexColorMask",
                "DualTexturevsDualTextureVertexColor",
                "DualTexturepsDualTextureMask",
                VertexPositionNormalColorDualTexture.VertexFormat),
            new ShaderTechnique(
                "DualTextureEffectOffsetMask",
                "DualTexturevsDualTextureOffset",
                "DualTexturepsDualTextureMask",
                VertexPositionNormalDualTexture.VertexFormat),
            new ShaderTechnique(
                "DualTextureEffectVertexColorOffsetMask",
                "DualTexturevsDualTextureVertexColorOffset",
                "DualTexturepsDualTextureMask",
                VertexPositionNormalColorDualTexture.VertexFormat),
        };

        /// <summary>
        /// The path to the primary texture
        /// </summary>
        private string pathTexture1;

        /// <summary>
        /// The path to the secondary texture
        /// </summary>
        private string pathTexture2;

        /// <summary>
        /// The material parameters that are passed to the effect.
        /// </summary>
        private DualTextureEffectParameters shaderParameters;

        /// <summary>
        /// Gets the name of the current technique.
        /// </summary>
        public override string CurrentTechnique
        {            
            get
            {
                int indexTechnique = 0;

                // Set the corresponding technique depending of the shader capabilities
                if (this.VertexColorEnabled)
                {
                    indexTechnique++;
                }

                // Either offset alone switches to the offset vertex shaders; with both zero the
                // cheaper shaders skip the offset.
                if (this.PrimaryTexcoordOffset != Vector2.Zero || this.SecondaryTexcoordOffset != Vector2.Zero)
                {
                    indexTechnique += 2;
                }

                switch (this.EffectMode)
                {
                    case DualTextureMode.Additive:
                        indexTechnique += 4;
                        break;
                    case DualTextureMode.Mask:
                        indexTechnique += 8;
                        break;
                }
                
                // Vertex color adds 1, any non zero offset adds 2, Additive adds 4 and Mask adds
                // 8; Multiplicative adds nothing. For example vertex colors with an offset in Mask
                // mode give 1 + 2 + 8 = 11, the last entry. Any mode other than these three would
                // fall back to the multiplicative techniques.
                return techniques[indexTechnique].Name;
            }
        }

        /// <summary>
        /// Gets or sets the diffuse color.
        /// </summary>
        public Color DiffuseColor { get; set; }

        /// <summary>
        /// Gets or sets the primary texture.
        /// </summary>       
        public Texture PrimaryTexture { get; set; }

        /// <summary>
        /// Gets or sets the secondary texture.
        /// </summary>       
        public Texture SecondaryTexture { get; set; }

        /// <summary>
        /// Gets or sets the primary texcoord offset.
        /// </summary>        
        public Vector2 PrimaryTexcoordOffset { get; set; }

        /// <summary>
        /// Gets or sets the secondary texcoord offset.
        /// </summary>
        public Vector2 SecondaryTexcoordOffset { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether vertex colors are enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if vertex colors are enabled; otherwise, <c>false</c>.
        /// </value>
        public bool VertexColorEnabled { get; set; }

        /// <summary>
        /// Gets or sets the effect mode.
        /// </summary>
        /// <value>The effect mode.</value>
        public DualTextureMode EffectMode { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DualTextureMaterial" /> class.
        /// </summary>
        /// <param name="texture1">The texture1.</param>
        /// <param name="texture2">The texture2.</param>
        /// <param name="layerType">Type of the layer.</param>
        public DualTextureMaterial(Texture texture1, Texture texture2, Type layerType)
            : base(layerType)
        {
            this.PrimaryTexture = texture1;
            this.SecondaryTexture = texture2;
            this.PrimaryTexcoordOffset = Vector2.Zero;
            this.SecondaryTexcoordOffset = Vector2.Zero;
            this.DiffuseColor = Color.White;
            this.VertexColorEnabled = false;
            // Multiplicative adds nothing to the technique index, so it selects the first four
            // entries.
            this.EffectMode = DualTextureMode.Multiplicative;

            this.shaderParameters = new DualTextureEffectParameters();
            this.Parameters = this.shaderParameters;
            this.InitializeTechniques(techniques);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DualTextureMaterial" /> class.
        /// </summary>
        /// <param name="texture1">The texture1.</param>
        /// <param name="texture2">The texture2.</param>
        public DualTextureMaterial(Texture texture1, Texture texture2)
            : this(texture1, texture2, DefaultLayers.Alpha)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DualTextureMaterial" /> class.
        /// </summary>
        /// <param name="texture1">The texture1.</param>
        /// <param name="texture2">The texture2.</param>
        /// <param name="layerType">Type of the layer.</param>
        public DualTextureMaterial(string texture1, string texture2, Type layerType)
            : base(layerType)
        {
            this.pathTexture1 = texture1;
            this.pathTexture2 = texture2;
            // Textures stay null until Initialize loads them from the stored paths.
            this.PrimaryTexture = null;
            this.SecondaryTexture = null;
            this.PrimaryTexcoordOffset = Vector2.Zero;
            this.SecondaryTexcoordOffset = Vector2.Zero;
            this.DiffuseColor = Color.White;
            this.VertexColorEnabled = false;
            this.EffectMode = DualTextureMode.Multiplicative;

            this.shaderParameters = new DualTextureEffectParameters();
            this.Parameters = this.shaderParameters;

            this.InitializeTechniques(techniques);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DualTextureMaterial" /> class.
        /// </summary>
        /// <param name="texture1">The texture1.</param>
        /// <param name="texture2">The texture2.</param>
        public DualTextureMaterial(string texture1, string texture2)
            : this(texture1, texture2, DefaultLayers.Alpha)
        {
        }

        /// <summary>
        /// Invoked when the component has been activated.
        /// </summary>
        /// <param name="assets">Dependant assets contaniner.</param>
        public override void Initialize(AssetsContainer assets)
        {
            if (!string.IsNullOrEmpty(this.pathTexture1))
            {
                // Unlike the other materials, a non empty path always replaces a texture set
                // before initialization.
                this.PrimaryTexture = assets.LoadAsset<Texture2D>(this.pathTexture1);
            }

            if (!string.IsNullOrEmpty(this.pathTexture2))
            {
                this.SecondaryTexture = assets.LoadAsset<Texture2D>(this.pathTexture2);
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
                // The full Vector4 is passed, so the diffuse alpha does reach the shader here.
                this.DiffuseColor.ToVector4(ref this.shaderParameters.DiffuseColor);
                this.shaderParameters.OffsetTexture1 = this.PrimaryTexcoordOffset;
                this.shaderParameters.OffsetTexture2 = this.SecondaryTexcoordOffset;

                this.Parameters = this.shaderParameters;
                // Both slots are bound on every uncached call, even when a texture is still null.
                this.graphicsDevice.SetTexture(this.PrimaryTexture, 0);
                this.graphicsDevice.SetTexture(this.SecondaryTexture, 1);
            }
        }

        /// <summary>
        /// Parameters that are passed to the effect.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 32)]
        private struct DualTextureEffectParameters
        {
            /// <summary>
            /// Two Vector2 offsets share the first 16 byte row and the color fills the second,
            /// giving the declared size of 32.
            /// </summary>
            public Vector2 OffsetTexture1;
            public Vector2 OffsetTexture2;
            public Vector4 DiffuseColor;
        }
    }
}
