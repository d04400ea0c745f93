using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using MathHelper = WaveEngine.Common.Math.MathHelper;

namespace WaveEngine.Adapter
{
    /// <summary>
    /// Arrays are laid out in row order: index = (row - 1) * 4 + (col - 1), so M23 maps to index 6.
    /// </summary>
    public static class TypeConverter
    {
        #region Matrix
        /// <summary>
        /// Converts from WaveEngine.Math.Matrix to float[]  (from platform to platform specific)
        /// </summary>
        /// <param name="mat">Mathematic matrix to convert</param>
        /// <param name="result">Array float</param>
        public static void ToAdapterMatrix(this Matrix mat, ref float[] result)
        {
            result[0] = mat.M11;
            result[1] = mat.M12;
            result[2] = mat.M13;
            result[3] = mat.M14;
            result[4] = mat.M21;
            result[5] = mat.M22;
            result[6] = mat.M23;
            result[7] = mat.M24;
            result[8] = mat.M31;
            result[9] = mat.M32;
            result[10] = mat.M33;
            result[11] = mat.M34;
            result[12] = mat.M41;
            result[13] = mat.M42;
            result[14] = mat.M43;
            result[15] = mat.M44;
        }

        /// <summary>
        /// Converts from float[] to WaveEngine.Math.Matrix
        /// </summary>
        /// <param name="mat">Array float</param>
        /// <returns></returns>
        public static Matrix ToEngineMatrix(this float[] mat)
        {
            return new Matrix()
            {
                M11 = mat[0],
                M12 = mat[1],
                M13 = mat[2],
                M14 = mat[3],
                M21 = mat[4],
                M22 = mat[5],
                M23 = mat[6],
                M24 = mat[7],
                M31 = mat[8],
                M32 = mat[9],
                M33 = mat[10],
                M34 = mat[11],
                M41 = mat[12],
                M42 = mat[13],
                M43 = mat[14],
                M44 = mat[15]
            };
        }
        #endregion

        #region Vector2
        /// <summary>
        /// Converts from WaveEngine.Math.Vector2 to float[]  (from platform to platform specific)
        /// </summary>
        /// <param name="vec">Mathematic Vector2 to convert</param>
        /// <param name="result">Array float</param>
        public static void ToAdapterVector2(this Vector2 vec, ref float[] result)
        {
            result[0] = vec.X;
            result[1] = vec.Y;
        }

        /// <summary>
        /// Converts from float[] to WaveEngine.Math.Vector2
        /// </summary>
        /// <param name="vec">Array float</param>
        /// <returns></returns>
        public static Vector2 ToEngineVector2(this float[] vec)
        {
            return new Vector2()
            {
                X = vec[0],
                Y = vec[1]
            };
        }
        #endregion

        #region Vector3
        /// <summary>
        /// Converts from WaveEngine.Math.Vector3 to float[]  (from platform to platform specific)
        /// </summary>
        /// <param name="vec">Mathematic Vector3 to convert</param>
        /// <param name="result">Array float</param>
        public static void ToAdapterVector3(this Vector3 vec, ref float[] result)
        {
            result[0] = vec.X;
            result[1] = vec.Y;
            result[2] = vec.Z;
        }

        /// <summary>
        /// Converts from float[] to WaveEngine.Math.Vector3
        /// </summary>
        /// <param name="vec">Array float</param>
        /// <returns></returns>
        public static Vector3 ToEngineVector3(this float[] vec)
        {
            return new Vector3()
            {
                X = vec[0],
                Y = vec[1],
                Z = vec[2]
            };
        }
        #endregion

        #region Vector4
        /// <summary>
        /// Converts from WaveEngine.Math.Vector4 to float[]  (from platform to platform specific)
        /// </summary>
        /// <param name="vec">Mathematic Vector4 to convert</param>
        /// <param name="result">Array float</param>
        public static void ToAdapterVector4(this Vector4 vec, ref float[] result)
        {
            result[0] = vec.X;
            result[1] = vec.Y;
            result[2] = vec.Z;
            result[3] = vec.W;
        }

        /// <summary>
        /// Converts from float[] to WaveEngine.Math.Vector4
        /// </summary>
        /// <param name="vec">Array float</param>
        /// <returns></returns>
        public static Vector4 ToEngineVector4(this float[] vec)
        {
            return new Vector4()
            {
                X = vec[0],
                Y = vec[1],
                Z = vec[2],
                W = vec[3]
            };
        }
        #endregion

        #region Quaternion
        /// <summary>
        /// Converts from WaveEngine.Math.Quaternion to float[]  (from platform to platform specific)
        /// </summary>
        /// <param name="quat">Mathematic quaternion to convert</param>
        /// <returns></returns>
        public static float[] ToAdapterQuaternion(this Quaternion quat)
        {
            float[] result = new float[4];

            result[0] = quat.X;
            result[1] = quat.Y;
            result[2] = quat.Z;
            result[3] = quat.W;

            return result;
        }

        /// <summary>
        /// Converts from float[] to WaveEngine.Math.Quaternion
        /// </summary>
        /// <param name="quat">Array float</param>
        /// <returns></returns>
        public static Quaternion ToEngineQuaternion(this float[] quat)
        {
            return new Quaternion()
            {
                X = quat[0],
                Y = quat[1],
                Z = quat[2],
                W = quat[3]
            };
        }
        #endregion

        #region Color
        /// <summary>
        /// Converts from WaveEngine.Graphics.Color to float[]  (from platform to platform specific)
        /// </summary>
        /// <param name="color">Color to convert</param>
        /// <returns></returns>
        public static float[] ToAdapterColor(this Color color)
        {
            float[] result = new float[4];

            result[0] = color.R / 255.0f;
            result[1] = color.G / 255.0f;
            result[2] = color.B / 255.0f;
            result[3] = color.A / 255.0f;

            return result;
        }
        #endregion
    }
}
