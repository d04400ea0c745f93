using System;
using System.Runtime.InteropServices;
using WaveEngine.Common;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Materials.VertexFormats;

namespace WaveEngine.Materials
{
    /// <summary>
    /// Basic material for 2D objects.
    /// </summary>
    public class BasicMaterial2D : Material
    {
        /// <summary>
        /// The shaders techniques
        /// </summary>
        private static ShaderTechnique[] techniques = new ShaderTechnique[]
        {
            new ShaderTechnique(
                "VertexColor",
                "BasicEffectvsVertexColor",
                "BasicEffectpsVertexColor",
                VertexPositionColorDualTexture.VertexFormat),
                new ShaderTechnique(
                "VertexColorMask",
                "BasicEffectvsVertexColorTexture",
                "BasicEffectpsVertexColorMask",
                VertexPositionColorDualTexture.VertexFormat),
            new ShaderTechnique(
                "VertexColorTexture",
                "BasicEffectvsVertexColorTexture",
                "BasicEffectpsVertexColorTexture",
                VertexPositionColorDualTexture.VertexFormat),
            new ShaderTechnique(
                "VertexColorTextureMask",
                "BasicEffectvsVertexColorDualTexture",
                "BasicEffectpsVertexColorTextureMask",
                VertexPositionColorDualTexture.VertexFormat),
        };

        /// <summary>
        /// Custom matrix for transformations.
        /// </summary>
        private Matrix customMatrix;

        /// <summary>
        /// The diffuse map
        /// </summary>
        private string diffuseMap;

        /// <summary>
        /// The mask map
        /// </summary>
        private string maskMap;

        /// <summary>
        /// The texture for this material
        /// </summary>
        private Texture texture;

        /// <summary>
        /// The mask texture
        /// </summary>
        private Texture maskTexture;

        /// <summary>
        /// The material parameters that are passed to the effect
        /// </summary>
        private BasicEffectParameters shaderParameters;

        /// <summary>
        /// Sprite matrix.
        /// </summary>
        private Matrix spriteMatrix;

        /// <summary>
        /// Gets or sets a value indicating whether textures are enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if textures are enabled; otherwise, <c>false</c>.
        /// </value>
        public bool TextureEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether mask are enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if mask are enabled; otherwise, <c>false</c>.
        /// </value>
        public bool MaskEnabled { get; set; }

        /// <summary>
        /// Gets or sets the reference alpha.
        /// </summary>
        /// <value>The reference alpha.</value>
        public float ReferenceAlpha { get; set; }

        /// <summary>
        /// Gets or sets the texture.
        /// </summary>
        /// <value>The texture.</value>
        /// <exception cref="System.NullReferenceException">Texture cannot be null.</exception>
        public Texture Texture
        {
            get
            {
                return this.texture;
            }

            set
            {
                if (value == null)
                {
                    // Null is rejected because setting a texture always turns TextureEnabled on;
                    // disabling a texture is done through that flag instead.
                    throw new NullReferenceException("Texture cannot be null.");
                }

                this.texture = value;
                this.TextureEnabled = true;
            }
        }

        /// <summary>
        /// Gets or sets the mask texture.
        /// </summary>
        /// <value>The mask texture.</value>
        /// <exception cref="System.NullReferenceException">Mask Texture cannot be null.</exception>
        public Texture MaskTexture
        {
            get
            {
                return this.maskTexture;
            }

            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("Mask Texture cannot be null.");
                }

                this.maskTexture = value;
                // Setting a mask also enables it, so the mask technique is selected from the next
                // frame on.
                this.MaskEnabled = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the custom matrix is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if the custom matrix is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool CustomMatrixEnabled { get; set; }

        /// <summary>
        /// Gets or sets the custom matrix.
        /// </summary>
        /// <value>The custom matrix.</value>
        public Matrix CustomMatrix
        {
            get
            {
                return this.customMatrix;
            }

            set
            {
                this.customMatrix = value;
                // Assigning any matrix switches SetParameters from the screen space projection to
                // this matrix.
                this.CustomMatrixEnabled = true;
            }
        }

        /// <summary>
        /// Gets the name of the current technique.
        /// </summary>
        public override string CurrentTechnique
        {
            get 
            {
                int indexTechnique = 0;

                // Set the corresponding technique depending of the shader capabilities
                if (this.MaskEnabled)
                {
                    indexTechnique++;
                }

                if (this.TextureEnabled)
                {
                    indexTechnique += 2;
                }

                // Mask adds 1 and texture adds 2, giving four techniques; for example a masked,
                // textured sprite uses index 3.
                return techniques[indexTechnique].Name;
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial2D" /> class.
        /// </summary>
        public BasicMaterial2D()
            : this(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial2D" /> class.
        /// </summary>
        /// <param name="diffuseMap">The texture.</param>
        public BasicMaterial2D(string diffuseMap)
            : this(diffuseMap, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMaterial2D" /> class.
        /// </summary>
        /// <param name="diffuseMap">The diffuse map.</param>
        /// <param name="maskMap">The mask map.</param>
        public BasicMaterial2D(string diffuseMap, string maskMap)
            : base(DefaultLayers.Opaque)
        {
            this.diffuseMap = diffuseMap;
            this.maskMap = maskMap;
            // Placeholder value only; SetParameters overwrites it each frame unless a custom
            // matrix is enabled.
            this.spriteMatrix = new Matrix();

            this.SamplerMode = AddressMode.LinearClamp;
            // Sprites use 0.2 as the default cut off, unlike the 3D material whose default of 1
            // disables discard.
            this.ReferenceAlpha = 0.2f;
            this.shaderParameters = new BasicEffectParameters();
            this.shaderParameters.ReferenceAlpha = this.ReferenceAlpha;
            this.Parameters = this.shaderParameters;
            // Parameters are assigned before the techniques are initialized so the effect is
            // created with this block.
            this.InitializeTechniques(techniques);
        }

        /// <summary>
        /// Invoked when the component has been activated.
        /// </summary>
        /// <param name="assets">Dependant assets contaniner.</param>
        public override void Initialize(AssetsContainer assets)
        {
            // Load diffuse map if exists and texture is null
            if (this.Texture == null && !string.IsNullOrEmpty(this.diffuseMap))
            {
                this.Texture = assets.LoadAsset<Texture2D>(this.diffuseMap);
                this.TextureEnabled = true;
            }

            // Load mask map if exists and texture is null
            if (this.MaskTexture == null && !string.IsNullOrEmpty(this.maskMap))
            {
                this.MaskTexture = assets.LoadAsset<Texture2D>(this.maskMap);
                this.MaskEnabled = true;
            }
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="cached">if set to <c>true</c> parameters are cached.</param>
        public override void SetParameters(bool cached)
        {
            // The world view projection is rebuilt on every call, cached or not, because the
            // screen size or custom matrix can change between frames.
            if (this.CustomMatrixEnabled)
            {
                Matrix.Multiply(ref Matrices.World, ref this.customMatrix, out Matrices.WorldViewProj);
            }
            else
            {
                Platform platform = WaveServices.Platform;
                // Top left origin in pixels: y runs from 0 at the top to ScreenHeight at the
                // bottom. For a 1920 by 1080 screen, a point at (960, 540) maps to the center of
                // clip space.
                Matrix.CreateOrthographicOffCenter(0, platform.ScreenWidth, platform.ScreenHeight, 0, 0, -1, out this.spriteMatrix);

                Matrix.Multiply(ref Matrices.World, ref this.spriteMatrix, out Matrices.WorldViewProj);
            }

            if (!cached)
            {
                this.shaderParameters.ReferenceAlpha = this.ReferenceAlpha;
                // Reassigned because the struct is a value type and the earlier copy would keep
                // the old reference alpha.
                this.Parameters = this.shaderParameters;

                if (this.TextureEnabled && this.Texture != null)
                {
                    this.graphicsDevice.SetTexture(this.Texture, 0);
                }

                if (this.MaskEnabled && this.MaskTexture != null)
                {
                    this.graphicsDevice.SetTexture(this.MaskTexture, 1);
                }
            }
        }

        /// <summary>
        /// Padding fills the 16 byte row the shader expects for one float constant.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        private struct BasicEffectParameters
        {
            public float ReferenceAlpha;
            public Vector3 Padding0;
        }
    }
}
