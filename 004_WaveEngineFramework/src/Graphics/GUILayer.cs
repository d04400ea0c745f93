using WaveEngine.Common.Graphics;
using WaveEngine.Framework.Managers;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// GUI layer
    /// </summary>
    public class GUILayer : Layer
    {
        /// <summary>
        /// Gets or sets the fill mode.
        /// </summary>
        /// <value>
        /// The fill mode.
        /// </value>
        public FillMode FillMode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GUILayer" /> class.
        /// </summary>
        /// <param name="renderManager">The render manager.</param>
        public GUILayer(RenderManager renderManager) : base(renderManager)
        {
            this.FillMode = FillMode.Solid;
        }

        /// <summary>
        /// Sets the device.
        /// </summary>
        protected internal override void SetDevice()
        {
            this.renderState.BlendMode = BlendMode.NonPremultiplied;
            this.renderState.CullMode = CullMode.None;
            // GUI draws with no depth test, so it appears over the scene, blended
            // non-premultiplied.
            this.renderState.DepthMode = DepthMode.None;
            this.renderState.FillMode = this.FillMode;
            this.renderState.MaxAnisotropy = AnisotropyLevel.x1;
            // The sprite batch is opened here and closed in RestoreDevice, so GUI drawables must
            // draw in between.
            this.renderManager.SpriteBatch.Begin();
        }

        /// <summary>
        /// Restores the device.
        /// </summary>
        protected internal override void RestoreDevice()
        {
            this.renderManager.SpriteBatch.End();
        }
    }
}
