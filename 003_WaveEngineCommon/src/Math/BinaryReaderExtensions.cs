using System.IO;

namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Reads math values from asset streams, little-endian: a Rectangle as four Int32 (X, Y,
    /// Width, Height), a Vector3 as three Single (X, Y, Z).
    /// </summary>
    public static class BinaryReaderExtensions
    {
        /// <summary>
        /// Reads a Rectangle.
        /// </summary>
        public static Rectangle ReadRectangle(this BinaryReader reader)
        {
            return new Rectangle { X = reader.ReadInt32(), Y = reader.ReadInt32(), Width = reader.ReadInt32(), Height = reader.ReadInt32() };
        }

        /// <summary>
        /// Reads a Vector3.
        /// </summary>
        public static Vector3 ReadVector3(this BinaryReader reader)
        {
            return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }
    }
}
