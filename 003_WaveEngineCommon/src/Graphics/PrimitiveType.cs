namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// How indices form primitives.
    /// </summary>
    public enum PrimitiveType
    {
        TrinagleList,
        LineList
    }
}
