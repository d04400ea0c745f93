/*
 * Stores a rotation as four floats in X, Y, Z, W order, with layout fixed by the sequential
 * attribute. Identity leaves the vector part at zero and sets W to 1. CreateFromRotationMatrix
 * reads only the upper 3x3 of a Matrix and picks one of four formulas so that it never divides by
 * a small number. Equality compares components exactly.
 */
using System.Runtime.InteropServices;

namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Rotation as a unit quaternion (X, Y, Z vector part, W scalar part).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        /// <summary>
        /// Gets the quaternion of no rotation.
        /// </summary>
        public static Quaternion Identity
        {
            // The other fields default to 0, giving (0, 0, 0, 1).
            get { return new Quaternion { W = 1f }; }
        }

        /// <summary>
        /// Rotation of the upper 3x3 part of a rotation matrix (the inverse of
        /// Matrix.CreateFromQuaternion).
        /// </summary>
        public static void CreateFromRotationMatrix(ref Matrix matrix, ref Quaternion result)
        {
            // For the identity matrix the trace is 3, so s = 2 and half = 0.25, giving W = 1 and X
            // = Y = Z = 0.
            float trace = matrix.M11 + matrix.M22 + matrix.M33;
            if (trace > 0f)
            {
                // With a positive trace, s is above 1, so half stays below 0.5.
                float s = (float)global::System.Math.Sqrt(trace + 1f);
                float half = 0.5f / s;
                result.X = (matrix.M23 - matrix.M32) * half;
                result.Y = (matrix.M31 - matrix.M13) * half;
                result.Z = (matrix.M12 - matrix.M21) * half;
                result.W = s * 0.5f;
            }
            else if (matrix.M11 >= matrix.M22 && matrix.M11 >= matrix.M33)
            {
                float s = (float)global::System.Math.Sqrt(1f + matrix.M11 - matrix.M22 - matrix.M33);
                float half = 0.5f / s;
                result.X = s * 0.5f;
                result.Y = (matrix.M12 + matrix.M21) * half;
                result.Z = (matrix.M13 + matrix.M31) * half;
                result.W = (matrix.M23 - matrix.M32) * half;
            }
            else if (matrix.M22 > matrix.M33)
            {
                float s = (float)global::System.Math.Sqrt(1f + matrix.M22 - matrix.M11 - matrix.M33);
                float half = 0.5f / s;
                result.X = (matrix.M21 + matrix.M12) * half;
                result.Y = s * 0.5f;
                result.Z = (matrix.M32 + matrix.M23) * half;
                result.W = (matrix.M31 - matrix.M13) * half;
            }
            else
            {
                float s = (float)global::System.Math.Sqrt(1f + matrix.M33 - matrix.M11 - matrix.M22);
                float half = 0.5f / s;
                result.X = (matrix.M31 + matrix.M13) * half;
                result.Y = (matrix.M32 + matrix.M23) * half;
                result.Z = s * 0.5f;
                result.W = (matrix.M12 - matrix.M21) * half;
            }
        }

        /// <summary>
        /// The comparison is exact per component, so q and -q compare unequal even though they give
        /// the same rotation.
        /// </summary>
        public static bool operator ==(Quaternion value1, Quaternion value2)
        {
            return value1.X == value2.X && value1.Y == value2.Y && value1.Z == value2.Z && value1.W == value2.W;
        }

        public static bool operator !=(Quaternion value1, Quaternion value2)
        {
            return !(value1 == value2);
        }
    }
}
