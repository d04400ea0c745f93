namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Uploads textures to the device and reads them back.
    /// </summary>
    public interface ITextureManager
    {
        /// <summary>
        /// Uploads the texture's data and sets its handle.
        /// </summary>
        void UploadTexture(Texture texture);

        /// <summary>
        /// Releases the texture on the device.
        /// </summary>
        void DestroyTexture(Texture texture);

        /// <summary>
        /// Reads the texture's pixels back.
        /// </summary>
        Color[] GetData(Texture texture);
    }
}
