namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Texture pixel format; the values are stored in asset files. A8 and Alpha8 are the same 8-bit alpha format.
    /// </summary>
    public enum PixelFormat
    {
        R8G8B8A8 = 0,
        R8G8B8 = 1,
        A8 = 2,
        Alpha8 = A8,
        R4G4B4A4 = 3,
        ETC1_RGB8 = 4,
        PVRTC_4BPP_RGBA = 5
    }
}
