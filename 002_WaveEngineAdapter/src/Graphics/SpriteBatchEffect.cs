/*
 * Provides the sprite-batch shader effect, which registers its shader techniques with the graphics
 * shader manager when it is built and picks one of them at draw time from two flags. The
 * constructor reads vertex and fragment shader source from embedded text resources of its own
 * assembly. It always creates the normal and alpha-only techniques, and creates the two video
 * variants only when the adapter's video player reports video support. CurrentTechnique turns
 * UseAlphaOnly and IsVideoTexture into one of those technique names. SetParameters refills the
 * single diffuse-color parameter block when the cached state cannot be reused.
 */
using WaveEngine.Common.Graphics;
using System.Reflection;
using WaveEngine.Common.IO;
using WaveEngine.Common.Math;

namespace WaveEngine.Adapter.Graphics
{
    internal class SpriteBatchEffect : Effect
    {
        #region Structure
        /// <summary>
        /// Fixes the parameter block at 16 bytes with one Vector4 of four floats at offset 0, so
        /// the block has a known byte layout no matter how the runtime would arrange the struct.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit, Size = 16)]
        private struct SpriteBatchEffectParameters
        {
            [global::System.Runtime.InteropServices.FieldOffset(0)]
            public Vector4 DiffuseColor;
        }
        #endregion

        #region Fields

        public bool UseAlphaOnly { get; set; }
        public bool IsVideoTexture { get; set; }
        public Texture
            Texture { get; set; }

        /// <summary>
        /// The struct is a value type, so writing to this field does not change what was already
        /// assigned to Parameters. That is why the constructor and SetParameters assign Parameters
        /// again after they set the field.
        /// </summary>
        private SpriteBatchEffectParameters shaderParameters;
        #endregion

        #region Properties
        /// <summary>
        /// The returned strings must match, character for character, the names passed to
        /// CreateTechnique in the constructor. For example, UseAlphaOnly true and IsVideoTexture
        /// false gives "SpriteBatchEffectAlphaOnly". The two video names match techniques that are
        /// created only when video is supported.
        /// </summary>
        public override string CurrentTechnique
        {
            get
            {
              if (UseAlphaOnly)
              {
                  if (IsVideoTexture)
                  {
                      return "SpriteBatchEffectAlphaOnlyVideo";
                  }
                  else
                  {
                      return "SpriteBatchEffectAlphaOnly";
                  }
              }
              else
              {
                  if (IsVideoTexture)
                  {
                      return "SpriteBatchEffectVideo";
                  }
                  else
                  {
                      return "SpriteBatchEffect";
                  }
              }
            }
        }
        #endregion

        #region Initialize
        public SpriteBatchEffect(Adapter adapter, IGraphics graphics)
        {
            UseAlphaOnly = false;
            IsVideoTexture = false;

            // Uses linear filtering with clamped addressing, so sprite edges take their colour
            // from the border texels instead of wrapping to the opposite side.
            this.SamplerMode = AddressMode.LinearClamp;

            this.shaderParameters = new SpriteBatchEffectParameters();
            this.Parameters = this.shaderParameters;

            // Load normal shader
            Assembly assembly = this.GetType().Assembly;

            // The normal and alpha-only techniques share this vertex shader. Only the fragment
            // shader that is loaded next differs between them.
            string vsCode = ResourceLoader.GetEmbeddedTextFile(assembly, "WaveEngineOUYA.Adapter.Graphics.Shaders.SpriteBatchEffectvsSpriteBatch.vert");
            string psCode = ResourceLoader.GetEmbeddedTextFile(assembly, "WaveEngineOUYA.Adapter.Graphics.Shaders.SpriteBatchEffectpsSpriteBatch.frag");
            graphics.ShaderManager.CreateTechnique(this, "SpriteBatchEffect", vsCode, psCode, Common.Graphics.VertexFormats.VertexPositionColorTexture.VertexFormat);

            // Load alpha shader
            vsCode = ResourceLoader.GetEmbeddedTextFile(assembly, "WaveEngineOUYA.Adapter.Graphics.Shaders.SpriteBatchEffectvsSpriteBatch.vert");
            psCode = ResourceLoader.GetEmbeddedTextFile(assembly, "WaveEngineOUYA.Adapter.Graphics.Shaders.SpriteBatchEffectpsSpriteBatchAlphaOnly.frag");
            graphics.ShaderManager.CreateTechnique(this, "SpriteBatchEffectAlphaOnly", vsCode, psCode, Common.Graphics.VertexFormats.VertexPositionColorTexture.VertexFormat);

            // The video techniques are registered only on this branch. Without video support the
            // effect holds just the two non-video techniques.
            if (adapter.VideoPlayer.IsVideoSupported)
            {
                //Load normal shader
              vsCode = ResourceLoader.GetEmbeddedTextFile(assembly, "WaveEngineOUYA.Adapter.Graphics.Shaders.SpriteBatchEffectvsSpriteBatchVideo.vert");
              psCode = ResourceLoader.GetEmbeddedTextFile(assembly, "WaveEngineOUYA.Adapter.Graphics.Shaders.SpriteBatchEffectpsSpriteBatchVideo.frag");
              graphics.ShaderManager.CreateTechnique(this, "SpriteBatchEffectVideo", vsCode, psCode, Common.Graphics.VertexFormats.VertexPositionColorTexture.VertexFormat);

              // Load alpha shader
              vsCode = ResourceLoader.GetEmbeddedTextFile(assembly, "WaveEngineOUYA.Adapter.Graphics.Shaders.SpriteBatchEffectvsSpriteBatchVideo.vert");
              psCode = ResourceLoader.GetEmbeddedTextFile(assembly, "WaveEngineOUYA.Adapter.Graphics.Shaders.SpriteBatchEffectpsSpriteBatchAlphaOnlyVideo.frag");
              graphics.ShaderManager.CreateTechnique(this, "SpriteBatchEffectAlphaOnlyVideo", vsCode, psCode, Common.Graphics.VertexFormats.VertexPositionColorTexture.VertexFormat);
            }
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Sets the parameters for rendering.
        /// </summary>
        /// <param name="cached">Only the data that has been changed is assigned to GL.</param>
        public override void SetParameters(bool cached)
        {
            // When cached is true nothing is written, and the block from the last uncached call
            // stays in use.
            if (!cached)
            {
                Color.White.ToVector4(ref this.shaderParameters.DiffuseColor);
                // Sets alpha to exactly 1 after the conversion, whatever ToVector4 wrote into W,
                // so the diffuse colour is always fully opaque white.
                this.shaderParameters.DiffuseColor.W = 1;

                this.Parameters = this.shaderParameters;
            }
        }
        #endregion
    }
}
