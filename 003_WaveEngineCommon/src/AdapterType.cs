namespace WaveEngine.Common
{
    /// <summary>
    /// Kind of adapter; SDX takes compiled HLSL shaders, OpenGL takes GLSL sources.
    /// </summary>
    public enum AdapterType
    {
        /// <summary>
        /// OpenGL (ES) adapter.
        /// </summary>
        OpenGL,

        /// <summary>
        /// SharpDX adapter.
        /// </summary>
        SDX
    }
}
