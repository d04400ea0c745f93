using WaveEngine.Framework.Managers;

namespace WaveEngine.Framework.Graphics
{
    using WaveEngine.Common.Graphics;

    /// <summary>
    /// Represent a layer of additive graphics.
    /// </summary>
    public class AdditiveLayer : Layer
    {
        /// <summary>
        /// Initializes a new instance of the AdditiveLayer class.
        /// </summary>
        /// <param name="renderManager">Instance of <see cref="RenderManager"/>.</param>
        public AdditiveLayer(RenderManager renderManager)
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
            // Depth testing is off, so overlap is decided only by the layer's sort order.
            this.renderState.CullMode = CullMode.CullCounterClockwiseFace;
            this.renderState.DepthMode = DepthMode.None;
            this.renderState.BlendMode = BlendMode.Additive;
            this.renderState.FillMode = this.FillMode;
            this.renderState.MaxAnisotropy = AnisotropyLevel.Four;
            // The sprite batch opens with the same additive, no-depth settings as the mesh state.
            // RestoreDevice must end it.
            this.renderManager.SpriteBatch.Begin(BlendMode.Additive, DepthMode.None);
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
