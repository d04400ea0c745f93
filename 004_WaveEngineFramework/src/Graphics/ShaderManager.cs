namespace WaveEngine.Framework.Graphics
{
    using WaveEngine.Common.Graphics;

    /// <summary>
    /// Shader manager.
    /// </summary>
    public sealed class ShaderManager
    {
        /// <summary>
        /// The manager
        /// </summary>
        private IShaderManager manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShaderManager" /> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        internal ShaderManager(IShaderManager manager)
        {
            // This is a thin wrapper that exposes the platform shader manager.
            this.manager = manager;
        }

        /// <summary>
        /// Applies the effect to the graphics device.
        /// </summary>
        /// <param name="shader">The shader to be applied to the graphics device.</param>
        /// <param name="cached">If set to <c>true</c> the shader is cached in the device.</param>
        public void ApplyEffect(Effect shader, bool cached)
        {
            this.manager.ApplyEffect(shader, cached);
        }
    }
}
