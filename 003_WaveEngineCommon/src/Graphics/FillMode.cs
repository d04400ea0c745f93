namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// How triangles are filled.
    /// </summary>
    public enum FillMode
    {
        Solid
    }
}
