using System.Runtime.InteropServices;
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// 32-bit colour, one byte per channel in the order R, G, B, A (as GL reads and writes it).
    /// Float channels run from 0 to 1 and are clamped into that range.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        /// <summary>
        /// Opaque colour from float channels.
        /// </summary>
        public Color(float r, float g, float b)
            : this(r, g, b, 1f)
        {
        }

        /// <summary>
        /// Colour from float channels.
        /// </summary>
        public Color(float r, float g, float b, float a)
        {
            this.R = ToByte(r);
            this.G = ToByte(g);
            this.B = ToByte(b);
            this.A = ToByte(a);
        }

        /// <summary>
        /// Colour from 0 to 255 channels.
        /// </summary>
        public Color(int r, int g, int b, int a)
        {
            this.R = (byte)r;
            this.G = (byte)g;
            this.B = (byte)b;
            this.A = (byte)a;
        }

        #region Static colours

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Transparent { get { return new Color(0, 0, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color Green { get { return new Color(0, 128, 0, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0, 255); } }
        public static Color OrangeRed { get { return new Color(255, 69, 0, 255); } }
        public static Color Purple { get { return new Color(128, 0, 128, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128, 255); } }
        public static Color DarkGray { get { return new Color(169, 169, 169, 255); } }
        public static Color LightBlue { get { return new Color(173, 216, 230, 255); } }

        #endregion

        /// <summary>
        /// Writes R, G, B as 0 to 1 floats into X, Y, Z.
        /// </summary>
        public void ToVector3(ref Vector3 result)
        {
            result.X = this.R / 255f;
            result.Y = this.G / 255f;
            result.Z = this.B / 255f;
        }

        /// <summary>
        /// Writes R, G, B, A as 0 to 1 floats into X, Y, Z, W.
        /// </summary>
        public void ToVector4(ref Vector4 result)
        {
            result.X = this.R / 255f;
            result.Y = this.G / 255f;
            result.Z = this.B / 255f;
            result.W = this.A / 255f;
        }

        public static bool operator ==(Color value1, Color value2)
        {
            return value1.R == value2.R && value1.G == value2.G && value1.B == value2.B && value1.A == value2.A;
        }

        public static bool operator !=(Color value1, Color value2)
        {
            return !(value1 == value2);
        }

        /// <summary>
        /// Scales all four channels, alpha included, clamping at 255.
        /// </summary>
        public static Color operator *(Color value, float scale)
        {
            return new Color(value.R * scale / 255f, value.G * scale / 255f, value.B * scale / 255f, value.A * scale / 255f);
        }

        private static byte ToByte(float value)
        {
            if (value <= 0f)
            {
                return 0;
            }

            if (value >= 1f)
            {
                return 255;
            }

            return (byte)((value * 255f) + 0.5f);
        }
    }
}
