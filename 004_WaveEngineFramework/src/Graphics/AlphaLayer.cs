using WaveEngine.Framework.Managers;

namespace WaveEngine.Framework.Graphics
{
    using WaveEngine.Common.Graphics;

    /// <summary>
    /// Represent a layer of alpha graphics.
    /// </summary>
    public class AlphaLayer : Layer
    {
        /// <summary>
        /// Initializes a new instance of the AlphaLayer class.
        /// </summary>
        /// <param name="renderManager">Instance of <see cref="RenderManager"/>.</param>
        public AlphaLayer(RenderManager renderManager)
            : base(renderManager)
        {
            // Solid by default. A change to FillMode takes effect the next time SetDevice runs.
            this.FillMode = FillMode.Solid;
        }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="FillMode" /> is wireframe or solid.
        /// </summary>
        /// <value>A value indicating whether <see cref="FillMode" /> is wireframe or solid.</value>
        public FillMode FillMode { get; set; }

        /// <summary>
        /// Set the layer configuration in graphics device .
        /// </summary>
        protected internal override void SetDevice()
        {
            // Alpha blending with no depth test, so overlapping meshes blend in the layer's sorted
            // order.
            this.renderState.BlendMode = BlendMode.Alpha;
            this.renderState.SamplerMode = AddressMode.LinearWrap;
            this.renderState.CullMode = CullMode.CullCounterClockwiseFace;
            this.renderState.DepthMode = DepthMode.None;
            this.renderState.FillMode = this.FillMode;
            this.renderState.MaxAnisotropy = AnisotropyLevel.Four;

            // Uses Begin's default arguments, unlike AdditiveLayer, which passes its blend and
            // depth modes.
            this.renderManager.SpriteBatch.Begin();
        }

        /// <summary>
        /// Set the layer configuration in graphics device .
        /// </summary>
        protected internal override void RestoreDevice()
        {
            // Pairs with the Begin in SetDevice; each Draw calls both once.
            this.renderManager.SpriteBatch.End();
        }
    }
}
