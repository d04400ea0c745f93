using WaveEngine.Common.Graphics;
using WaveEngine.Framework.Managers;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Debug Layer, used to draw the debug stuffs (lines, triangles, etc.)
    /// </summary>
    public class DebugLayer : Layer
    {
        /// <summary>
        /// Gets a value indicating whether [skip layer].
        /// </summary>
        /// <value>
        /// <c>true</c> if [skip layer]; otherwise, <c>false</c>.
        /// </value>
        protected override bool SkipLayer
        {
            get
            {
                // Always false, so this layer is never skipped and the queued debug lines are
                // always flushed.
                return false;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugLayer" /> class.
        /// </summary>
        /// <param name="renderManager">The render manager.</param>
        public DebugLayer(RenderManager renderManager) : base(renderManager)
        {
        }

        /// <summary>
        /// Sets the device.
        /// </summary>
        protected internal override void SetDevice()
        {
            this.renderState.BlendMode = BlendMode.AlphaBlend;
            this.renderState.CullMode = CullMode.None;
            // Reads depth without writing it, so debug lines are hidden behind geometry but do not
            // hide anything drawn later.
            this.renderState.DepthMode = DepthMode.Read;
            this.renderState.FillMode = FillMode.Solid;
            this.renderState.MaxAnisotropy = AnisotropyLevel.x1;
        }

        /// <summary>
        /// Restores the device.
        /// </summary>
        protected internal override void RestoreDevice()
        {
            // The queued 3D and 2D debug lines are flushed when the layer restores the device; 3D
            // comes first and uses the current render camera.
            this.renderManager.LineBatch3D.Render(this.renderManager.Camera);
            this.renderManager.LineBatch2D.Render();
        }
    }
}
