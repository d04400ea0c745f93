using System.Runtime.InteropServices;

namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Four-component vector of floats (16 bytes, as vertex and shader data lay it out).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;
    }
}
