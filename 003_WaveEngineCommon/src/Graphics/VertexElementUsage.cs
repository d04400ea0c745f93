namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Meaning of one vertex element.
    /// </summary>
    public enum VertexElementUsage
    {
        Position,
        Color,
        TextureCoordinate,
        Normal,
        Binormal,
        Tangent,
        BlendIndices,
        BlendWeight
    }
}
