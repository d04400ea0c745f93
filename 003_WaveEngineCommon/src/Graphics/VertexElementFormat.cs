namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Data type of one vertex element; its byte size is in VertexElementProperties.Size.
    /// </summary>
    public enum VertexElementFormat
    {
        Single,
        Vector2,
        Vector3,
        Vector4,
        Color,
        Byte4,
        Short2,
        Short4,
        NormalizedShort2,
        NormalizedShort4,
        HalfVector2,
        HalfVector4
    }
}
