namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Maximum anisotropic filtering.
    /// </summary>
    public enum AnisotropyLevel
    {
        Default,
        x1,
        Four
    }
}
