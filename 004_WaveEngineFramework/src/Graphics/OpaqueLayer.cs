namespace WaveEngine.Framework.Graphics
{
    using WaveEngine.Common.Graphics;
    using WaveEngine.Framework.Managers;

    /// <summary>
    /// Opaque layer
    /// </summary>
    public class OpaqueLayer : Layer
    {
        /// <summary>
        /// Gets or sets fill frame
        /// </summary>
        public FillMode FillMode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpaqueLayer"/> class.
        /// </summary>
        /// <param name="renderManager">The renderManager</param>
        public OpaqueLayer(RenderManager renderManager)
            : base(renderManager)
        {
            // A new layer draws filled polygons until FillMode is changed.
            this.FillMode = FillMode.Solid;
        }

        #region Layer Methods

        /// <inheritdoc/>
        protected internal override void SetDevice()
        {
            // The layer's FillMode property is copied into the render state each time the layer is
            // set up, so a change takes effect on the next SetDevice call.
            this.renderState.CullMode = CullMode.CullCounterClockwiseFace;
            this.renderState.DepthMode = DepthMode.Default;
            this.renderState.BlendMode = BlendMode.Opaque;
            this.renderState.FillMode = this.FillMode;
            this.renderState.MaxAnisotropy = AnisotropyLevel.Default;

            // Every Begin here must be paired with the End in RestoreDevice; batched sprites are
            // flushed only at End.
            this.renderManager.SpriteBatch.Begin();
        }

        /// <inheritdoc/>
        protected internal override void RestoreDevice()
        {
            this.renderManager.SpriteBatch.End();
        }
        #endregion
    }
}
