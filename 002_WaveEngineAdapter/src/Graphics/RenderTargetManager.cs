using System.Collections.Generic;
using OpenTK.Graphics.ES20;
using WaveEngine.Common.Graphics;

namespace WaveEngine.Adapter.Graphics
{
    /// <summary>
    /// Creates render targets and binds them for drawing. A render target's TextureHandle is the GL
    /// name of its colour texture, as with video textures.
    /// </summary>
    public class RenderTargetManager : IRenderTargetManager
    {
        private Adapter adapter;
        private Dictionary<uint, GLRenderTarget> targets;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderTargetManager" /> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public RenderTargetManager(Adapter adapter)
        {
            this.adapter = adapter;
            this.targets = new Dictionary<uint, GLRenderTarget>();
        }

        /// <summary>
        /// Gets a value indicating whether a render target is bound, so that drawing goes into it.
        /// </summary>
        public bool RenderTargetActive { get; private set; }

        /// <summary>
        /// Creates a render target: a colour texture and a depth buffer on a framebuffer.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>The render target.</returns>
        public RenderTarget CreateRenderTarget(int width, int height)
        {
            var renderTarget = new RenderTarget(width, height);
            var target = new GLRenderTarget(this.adapter.Graphics, renderTarget);
            renderTarget.TextureHandle = target.TextureHandle;
            renderTarget.Levels = 1;
            this.targets[target.TextureHandle] = target;

            // GLRenderTarget leaves its framebuffer bound; drawing stays on the screen until the
            // target is set.
            GL.BindFramebuffer(All.Framebuffer, 0);
            return renderTarget;
        }

        /// <summary>
        /// Sends drawing to a render target, or back to the screen when it is null.
        /// </summary>
        /// <param name="renderTarget">The render target, or null.</param>
        public void SetRenderTarget(RenderTarget renderTarget)
        {
            GL.BindFramebuffer(All.Framebuffer, renderTarget == null ? 0 : this.targets[renderTarget.TextureHandle].Framebuffer);
            this.RenderTargetActive = renderTarget != null;
        }
    }
}
