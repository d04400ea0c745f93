/*
 * Draws its layer in a narrow depth range at the far end of the depth buffer. SetDevice saves the
 * current viewport and swaps in a copy with a narrower depth range; RestoreDevice puts the saved
 * viewport back, so the two calls must run in pairs.
 */
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;

namespace SaveThePrincessProject.Skybox
{
    public class SkyBoxLayer : Layer
    {
        private WaveEngine.Common.Graphics.Viewport oldViewport;

        public SkyBoxLayer(RenderManager renderManager)
            : base(renderManager)
        {

        }

        protected override void SetDevice()
        {
            this.oldViewport = this.renderState.Viewport;
            // Only the depth range changes: depths 0.999 to 1.0 push everything drawn here behind
            // other geometry.
            this.renderState.Viewport = new WaveEngine.Common.Graphics.Viewport(
                    this.oldViewport.X,
                    this.oldViewport.Y,
                    this.oldViewport.Width,
                    this.oldViewport.Height,
                    0.999f,
                    1.0f);
            this.renderState.DepthMode = WaveEngine.Common.Graphics.DepthMode.Default;
        }

        protected override void RestoreDevice()
        {
            this.renderState.Viewport = this.oldViewport;
        }
    }
}
