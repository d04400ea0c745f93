namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Depth test and depth write.
    /// </summary>
    public enum DepthMode
    {
        Default,
        None,
        Read,
        ZReadWrite
    }
}
