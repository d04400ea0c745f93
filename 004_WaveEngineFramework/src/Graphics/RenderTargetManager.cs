namespace WaveEngine.Framework.Graphics
{
    using WaveEngine.Common.Graphics;

    /// <summary>
    /// Render target manager. This manager which provides methods and properties for setting up render targets. Creates a new render target, 
    /// and creates a new texture that is suitable for rendering onto.
    /// </summary>
    public sealed class RenderTargetManager
    {
        /// <summary>
        /// The manager
        /// </summary>
        private IRenderTargetManager manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderTargetManager" /> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        internal RenderTargetManager(IRenderTargetManager manager)
        {
            // All calls forward to the platform render target manager passed in at construction.
            this.manager = manager;
        }

        /// <summary>
        /// Creates a texture that that is suitable for rendering onto.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>A render target.</returns>
        public RenderTarget CreateRenderTarget(int width, int height)
        {
            return this.manager.CreateRenderTarget(width, height);
        }

        /// <summary>
        /// Sets the render target.
        /// </summary>
        /// <param name="renderTarget">The render target.</param>
        public void SetRenderTarget(RenderTarget renderTarget)
        {
            this.manager.SetRenderTarget(renderTarget);
        }
    }
}
