using System.Runtime.InteropServices;

namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Four bytes, such as the bone indices of a skinned vertex (4 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Byte4
    {
        public byte X;
        public byte Y;
        public byte Z;
        public byte W;
    }
}
