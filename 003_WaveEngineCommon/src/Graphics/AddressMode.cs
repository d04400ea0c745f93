namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Texture sampling: filter and what happens outside 0 to 1.
    /// </summary>
    public enum AddressMode
    {
        LinearClamp,
        LinearWrap
    }
}
