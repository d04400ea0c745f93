namespace WaveEngine.Framework.Graphics
{
    using WaveEngine.Common.Graphics;

    /// <summary>
    /// The graphics device's access to the platform texture manager.
    /// </summary>
    public sealed class TextureManager
    {
        /// <summary>
        /// The platform texture manager.
        /// </summary>
        private ITextureManager manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextureManager"/> class.
        /// </summary>
        /// <param name="manager">The platform texture manager.</param>
        internal TextureManager(ITextureManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// Uploads a texture's data to the graphics card.
        /// </summary>
        /// <param name="texture">The texture.</param>
        public void UploadTexture(Texture texture)
        {
            this.manager.UploadTexture(texture);
        }

        /// <summary>
        /// Releases a texture from the graphics card.
        /// </summary>
        /// <param name="texture">The texture.</param>
        public void DestroyTexture(Texture texture)
        {
            this.manager.DestroyTexture(texture);
        }

        /// <summary>
        /// Reads a texture's pixels back.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <returns>The pixels, row by row.</returns>
        public Color[] GetData(Texture texture)
        {
            return this.manager.GetData(texture);
        }
    }
}
