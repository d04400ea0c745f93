namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Which faces are culled.
    /// </summary>
    public enum CullMode
    {
        None,
        CullCounterClockwiseFace
    }
}
