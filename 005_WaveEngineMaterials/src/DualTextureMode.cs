namespace WaveEngine.Materials
{
    /// <summary>
    /// How the secondary texture of a <see cref="DualTextureMaterial"/> combines with the primary one.
    /// </summary>
    public enum DualTextureMode
    {
        /// <summary>
        /// The textures are multiplied.
        /// </summary>
        Multiplicative,

        /// <summary>
        /// The textures are added.
        /// </summary>
        Additive,

        /// <summary>
        /// The secondary texture's alpha masks the primary texture.
        /// </summary>
        Mask,
    }
}
