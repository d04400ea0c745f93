using System.Runtime.InteropServices;

namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Two-component vector of floats (8 bytes, as vertex data lays it out).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2
    {
        public float X;
        public float Y;

        /// <summary>
        /// Vector with both components set to value.
        /// </summary>
        public Vector2(float value)
        {
            this.X = value;
            this.Y = value;
        }

        /// <summary>
        /// Vector from its components.
        /// </summary>
        public Vector2(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Gets the vector (0, 0).
        /// </summary>
        public static Vector2 Zero
        {
            get { return new Vector2(0f); }
        }

        /// <summary>
        /// Gets the vector (1, 1).
        /// </summary>
        public static Vector2 One
        {
            get { return new Vector2(1f); }
        }

        /// <summary>
        /// Transforms the point (x, y, 0, 1) by the matrix (row vector times matrix).
        /// </summary>
        public static void Transform(ref Vector2 position, ref Matrix matrix, out Vector2 result)
        {
            float x = (position.X * matrix.M11) + (position.Y * matrix.M21) + matrix.M41;
            float y = (position.X * matrix.M12) + (position.Y * matrix.M22) + matrix.M42;
            result.X = x;
            result.Y = y;
        }

        /// <summary>
        /// Component-wise minimum.
        /// </summary>
        public static Vector2 Min(Vector2 value1, Vector2 value2)
        {
            return new Vector2(global::System.Math.Min(value1.X, value2.X), global::System.Math.Min(value1.Y, value2.Y));
        }

        /// <summary>
        /// Component-wise maximum.
        /// </summary>
        public static Vector2 Max(Vector2 value1, Vector2 value2)
        {
            return new Vector2(global::System.Math.Max(value1.X, value2.X), global::System.Math.Max(value1.Y, value2.Y));
        }

        /// <summary>
        /// Distance between two points.
        /// </summary>
        public static float Distance(Vector2 value1, Vector2 value2)
        {
            float x = value1.X - value2.X;
            float y = value1.Y - value2.Y;
            return (float)global::System.Math.Sqrt((x * x) + (y * y));
        }

        public static Vector2 operator +(Vector2 value1, Vector2 value2)
        {
            return new Vector2(value1.X + value2.X, value1.Y + value2.Y);
        }

        public static Vector2 operator -(Vector2 value1, Vector2 value2)
        {
            return new Vector2(value1.X - value2.X, value1.Y - value2.Y);
        }

        public static Vector2 operator *(Vector2 value, float scale)
        {
            return new Vector2(value.X * scale, value.Y * scale);
        }

        public static Vector2 operator /(Vector2 value, float divider)
        {
            return new Vector2(value.X / divider, value.Y / divider);
        }

        public static bool operator ==(Vector2 value1, Vector2 value2)
        {
            return value1.X == value2.X && value1.Y == value2.Y;
        }

        public static bool operator !=(Vector2 value1, Vector2 value2)
        {
            return !(value1 == value2);
        }
    }
}
