namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// How drawn pixels combine with the target.
    /// </summary>
    public enum BlendMode
    {
        Opaque,
        Alpha,
        AlphaBlend,
        Additive,
        NonPremultiplied
    }
}
