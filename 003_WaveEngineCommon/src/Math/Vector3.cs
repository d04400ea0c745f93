using System.Runtime.InteropServices;

namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Three-component vector of floats (12 bytes, as vertex data lays it out).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        /// <summary>
        /// Vector with all components set to value.
        /// </summary>
        public Vector3(float value)
        {
            this.X = value;
            this.Y = value;
            this.Z = value;
        }

        /// <summary>
        /// Vector from its components.
        /// </summary>
        public Vector3(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        /// <summary>
        /// Gets the vector (0, 0, 0).
        /// </summary>
        public static Vector3 Zero
        {
            get { return new Vector3(0f); }
        }

        /// <summary>
        /// Gets the vector (1, 1, 1).
        /// </summary>
        public static Vector3 One
        {
            get { return new Vector3(1f); }
        }

        /// <summary>
        /// Gets the vector (0, 1, 0).
        /// </summary>
        public static Vector3 Up
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        /// <summary>
        /// Squared length of the vector.
        /// </summary>
        public float LengthSquared()
        {
            return Dot(this, this);
        }

        /// <summary>
        /// Scales the vector to length 1.
        /// </summary>
        public void Normalize()
        {
            this = Normalize(this);
        }

        /// <summary>
        /// The vector scaled to length 1.
        /// </summary>
        public static Vector3 Normalize(Vector3 value)
        {
            return value / (float)global::System.Math.Sqrt(value.LengthSquared());
        }

        /// <summary>
        /// Distance between two points.
        /// </summary>
        public static void Distance(ref Vector3 value1, ref Vector3 value2, out float result)
        {
            result = (float)global::System.Math.Sqrt((value1 - value2).LengthSquared());
        }

        /// <summary>
        /// Transforms the point (x, y, z, 1) by the matrix (row vector times matrix).
        /// </summary>
        public static void Transform(ref Vector3 position, ref Matrix matrix, out Vector3 result)
        {
            float x = (position.X * matrix.M11) + (position.Y * matrix.M21) + (position.Z * matrix.M31) + matrix.M41;
            float y = (position.X * matrix.M12) + (position.Y * matrix.M22) + (position.Z * matrix.M32) + matrix.M42;
            float z = (position.X * matrix.M13) + (position.Y * matrix.M23) + (position.Z * matrix.M33) + matrix.M43;
            result.X = x;
            result.Y = y;
            result.Z = z;
        }

        /// <summary>
        /// Transforms the point (x, y, z, 1) by the matrix.
        /// </summary>
        public static Vector3 Transform(Vector3 position, Matrix matrix)
        {
            Transform(ref position, ref matrix, out position);
            return position;
        }

        /// <summary>
        /// Transforms each point of source into the same index of destination.
        /// </summary>
        public static void Transform(Vector3[] source, ref Matrix matrix, Vector3[] destination)
        {
            for (int i = 0; i < source.Length; i++)
            {
                Transform(ref source[i], ref matrix, out destination[i]);
            }
        }

        internal static float Dot(Vector3 value1, Vector3 value2)
        {
            return (value1.X * value2.X) + (value1.Y * value2.Y) + (value1.Z * value2.Z);
        }

        internal static Vector3 Cross(Vector3 value1, Vector3 value2)
        {
            return new Vector3(
                (value1.Y * value2.Z) - (value1.Z * value2.Y),
                (value1.Z * value2.X) - (value1.X * value2.Z),
                (value1.X * value2.Y) - (value1.Y * value2.X));
        }

        public static Vector3 operator +(Vector3 value1, Vector3 value2)
        {
            return new Vector3(value1.X + value2.X, value1.Y + value2.Y, value1.Z + value2.Z);
        }

        public static Vector3 operator -(Vector3 value1, Vector3 value2)
        {
            return new Vector3(value1.X - value2.X, value1.Y - value2.Y, value1.Z - value2.Z);
        }

        public static Vector3 operator -(Vector3 value)
        {
            return new Vector3(-value.X, -value.Y, -value.Z);
        }

        public static Vector3 operator *(Vector3 value, float scale)
        {
            return new Vector3(value.X * scale, value.Y * scale, value.Z * scale);
        }

        /// <summary>
        /// Component-wise product.
        /// </summary>
        public static Vector3 operator *(Vector3 value1, Vector3 value2)
        {
            return new Vector3(value1.X * value2.X, value1.Y * value2.Y, value1.Z * value2.Z);
        }

        public static Vector3 operator /(Vector3 value, float divider)
        {
            return new Vector3(value.X / divider, value.Y / divider, value.Z / divider);
        }

        public static bool operator ==(Vector3 value1, Vector3 value2)
        {
            return value1.X == value2.X && value1.Y == value2.Y && value1.Z == value2.Z;
        }

        public static bool operator !=(Vector3 value1, Vector3 value2)
        {
            return !(value1 == value2);
        }
    }
}
