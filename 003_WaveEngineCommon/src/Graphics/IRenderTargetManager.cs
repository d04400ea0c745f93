namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Creates render targets and binds them.
    /// </summary>
    public interface IRenderTargetManager
    {
        /// <summary>
        /// Creates a render target of the given size.
        /// </summary>
        RenderTarget CreateRenderTarget(int width, int height);

        /// <summary>
        /// Binds the render target.
        /// </summary>
        void SetRenderTarget(RenderTarget renderTarget);
    }
}
