using System.Runtime.InteropServices;

namespace WaveEngine.Common.Math
{
    /// <summary>
    /// 4x4 matrix of floats stored row by row (M11, M12, ... M44). Vectors are rows multiplied on
    /// the left, so the translation sits in M41..M43 and A * B applies A first, then B.
    /// Projections are right-handed and map depth to 0 (near) through 1 (far).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix
    {
        public float M11;
        public float M12;
        public float M13;
        public float M14;
        public float M21;
        public float M22;
        public float M23;
        public float M24;
        public float M31;
        public float M32;
        public float M33;
        public float M34;
        public float M41;
        public float M42;
        public float M43;
        public float M44;

        /// <summary>
        /// Gets the identity matrix.
        /// </summary>
        public static Matrix Identity
        {
            get { return new Matrix { M11 = 1f, M22 = 1f, M33 = 1f, M44 = 1f }; }
        }

        /// <summary>
        /// Gets or sets the translation part (M41, M42, M43).
        /// </summary>
        public Vector3 Translation
        {
            get
            {
                return new Vector3(this.M41, this.M42, this.M43);
            }

            set
            {
                this.M41 = value.X;
                this.M42 = value.Y;
                this.M43 = value.Z;
            }
        }

        /// <summary>
        /// Rotation matrix of a unit quaternion.
        /// </summary>
        public static void CreateFromQuaternion(ref Quaternion quaternion, out Matrix result)
        {
            float x = quaternion.X, y = quaternion.Y, z = quaternion.Z, w = quaternion.W;
            result = new Matrix
            {
                M11 = 1f - (2f * ((y * y) + (z * z))),
                M12 = 2f * ((x * y) + (z * w)),
                M13 = 2f * ((x * z) - (y * w)),
                M21 = 2f * ((x * y) - (z * w)),
                M22 = 1f - (2f * ((x * x) + (z * z))),
                M23 = 2f * ((y * z) + (x * w)),
                M31 = 2f * ((x * z) + (y * w)),
                M32 = 2f * ((y * z) - (x * w)),
                M33 = 1f - (2f * ((x * x) + (y * y))),
                M44 = 1f,
            };
        }

        /// <summary>
        /// Rotation by roll about Z, then pitch about X, then yaw about Y.
        /// </summary>
        public static void CreateFromYawPitchRoll(float yaw, float pitch, float roll, out Matrix result)
        {
            float sy = (float)global::System.Math.Sin(yaw * 0.5f), cy = (float)global::System.Math.Cos(yaw * 0.5f);
            float sp = (float)global::System.Math.Sin(pitch * 0.5f), cp = (float)global::System.Math.Cos(pitch * 0.5f);
            float sr = (float)global::System.Math.Sin(roll * 0.5f), cr = (float)global::System.Math.Cos(roll * 0.5f);
            Quaternion rotation = new Quaternion
            {
                X = (cy * sp * cr) + (sy * cp * sr),
                Y = (sy * cp * cr) - (cy * sp * sr),
                Z = (cy * cp * sr) - (sy * sp * cr),
                W = (cy * cp * cr) + (sy * sp * sr),
            };
            CreateFromQuaternion(ref rotation, out result);
        }

        /// <summary>
        /// Right-handed view matrix: the camera at position looks at target (down its -Z).
        /// </summary>
        public static void CreateLookAt(ref Vector3 position, ref Vector3 target, ref Vector3 up, out Matrix result)
        {
            Vector3 z = Vector3.Normalize(position - target);
            Vector3 x = Vector3.Normalize(Vector3.Cross(up, z));
            Vector3 y = Vector3.Cross(z, x);
            result = new Matrix
            {
                M11 = x.X, M12 = y.X, M13 = z.X,
                M21 = x.Y, M22 = y.Y, M23 = z.Y,
                M31 = x.Z, M32 = y.Z, M33 = z.Z,
                M41 = -Vector3.Dot(x, position), M42 = -Vector3.Dot(y, position), M43 = -Vector3.Dot(z, position), M44 = 1f,
            };
        }

        /// <summary>
        /// Right-handed perspective projection; fieldOfView is the vertical angle in radians.
        /// </summary>
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            float yScale = 1f / (float)global::System.Math.Tan(fieldOfView * 0.5f);
            float depth = nearPlaneDistance - farPlaneDistance;
            return new Matrix
            {
                M11 = yScale / aspectRatio,
                M22 = yScale,
                M33 = farPlaneDistance / depth,
                M34 = -1f,
                M43 = nearPlaneDistance * farPlaneDistance / depth,
            };
        }

        /// <summary>
        /// Orthographic projection of the box left..right, bottom..top, -zNear..-zFar.
        /// </summary>
        public static void CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNearPlane, float zFarPlane, out Matrix result)
        {
            result = new Matrix
            {
                M11 = 2f / (right - left),
                M22 = 2f / (top - bottom),
                M33 = 1f / (zNearPlane - zFarPlane),
                M41 = (left + right) / (left - right),
                M42 = (top + bottom) / (bottom - top),
                M43 = zNearPlane / (zNearPlane - zFarPlane),
                M44 = 1f,
            };
        }

        /// <summary>
        /// Rotation about the X axis, in radians.
        /// </summary>
        public static Matrix CreateRotationX(float radians)
        {
            float cos = (float)global::System.Math.Cos(radians), sin = (float)global::System.Math.Sin(radians);
            return new Matrix { M11 = 1f, M22 = cos, M23 = sin, M32 = -sin, M33 = cos, M44 = 1f };
        }

        /// <summary>
        /// Rotation about the Z axis, in radians.
        /// </summary>
        public static Matrix CreateRotationZ(float radians)
        {
            float cos = (float)global::System.Math.Cos(radians), sin = (float)global::System.Math.Sin(radians);
            return new Matrix { M11 = cos, M12 = sin, M21 = -sin, M22 = cos, M33 = 1f, M44 = 1f };
        }

        /// <summary>
        /// Rotation about the Z axis, in radians.
        /// </summary>
        public static void CreateRotationZ(float radians, out Matrix result)
        {
            result = CreateRotationZ(radians);
        }

        /// <summary>
        /// Scale along each axis.
        /// </summary>
        public static Matrix CreateScale(Vector3 scales)
        {
            return new Matrix { M11 = scales.X, M22 = scales.Y, M33 = scales.Z, M44 = 1f };
        }

        /// <summary>
        /// Scale along each axis.
        /// </summary>
        public static void CreateScale(ref Vector3 scales, out Matrix result)
        {
            result = CreateScale(scales);
        }

        /// <summary>
        /// Translation by (x, y, z).
        /// </summary>
        public static void CreateTranslation(float xPosition, float yPosition, float zPosition, out Matrix result)
        {
            result = Identity;
            result.M41 = xPosition;
            result.M42 = yPosition;
            result.M43 = zPosition;
        }

        /// <summary>
        /// Translation by position.
        /// </summary>
        public static void CreateTranslation(ref Vector3 position, out Matrix result)
        {
            CreateTranslation(position.X, position.Y, position.Z, out result);
        }

        /// <summary>
        /// Translation by position.
        /// </summary>
        public static Matrix CreateTranslation(Vector3 position)
        {
            Matrix result;
            CreateTranslation(position.X, position.Y, position.Z, out result);
            return result;
        }

        /// <summary>
        /// Inverse by Gauss-Jordan elimination with partial pivoting; a singular matrix gives
        /// non-finite values.
        /// </summary>
        public static unsafe void Invert(ref Matrix matrix, out Matrix result)
        {
            Matrix source = matrix;
            Matrix inverse = Identity;
            float* a = &source.M11;
            float* b = &inverse.M11;
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                {
                    if (global::System.Math.Abs(a[(row * 4) + col]) > global::System.Math.Abs(a[(pivot * 4) + col]))
                    {
                        pivot = row;
                    }
                }

                for (int k = 0; k < 4; k++)
                {
                    float swap = a[(col * 4) + k];
                    a[(col * 4) + k] = a[(pivot * 4) + k];
                    a[(pivot * 4) + k] = swap;
                    swap = b[(col * 4) + k];
                    b[(col * 4) + k] = b[(pivot * 4) + k];
                    b[(pivot * 4) + k] = swap;
                }

                float scale = 1f / a[(col * 4) + col];
                for (int k = 0; k < 4; k++)
                {
                    a[(col * 4) + k] *= scale;
                    b[(col * 4) + k] *= scale;
                }

                for (int row = 0; row < 4; row++)
                {
                    float factor = a[(row * 4) + col];
                    if (row == col || factor == 0f)
                    {
                        continue;
                    }

                    for (int k = 0; k < 4; k++)
                    {
                        a[(row * 4) + k] -= factor * a[(col * 4) + k];
                        b[(row * 4) + k] -= factor * b[(col * 4) + k];
                    }
                }
            }

            result = inverse;
        }

        /// <summary>
        /// Product matrix1 * matrix2; result may be either input.
        /// </summary>
        public static unsafe void Multiply(ref Matrix matrix1, ref Matrix matrix2, out Matrix result)
        {
            Matrix product = new Matrix();
            float* p = &product.M11;
            fixed (float* a = &matrix1.M11, b = &matrix2.M11)
            {
                for (int row = 0; row < 16; row += 4)
                {
                    for (int col = 0; col < 4; col++)
                    {
                        p[row + col] = (a[row] * b[col]) + (a[row + 1] * b[4 + col]) + (a[row + 2] * b[8 + col]) + (a[row + 3] * b[12 + col]);
                    }
                }
            }

            result = product;
        }

        /// <summary>
        /// Rows become columns; result may be the input.
        /// </summary>
        public static unsafe void Transpose(ref Matrix matrix, out Matrix result)
        {
            Matrix source = matrix;
            Matrix transposed = new Matrix();
            float* a = &source.M11;
            float* t = &transposed.M11;
            for (int i = 0; i < 16; i++)
            {
                t[((i % 4) * 4) + (i / 4)] = a[i];
            }

            result = transposed;
        }

        /// <summary>
        /// The matrix followed by the rotation of the quaternion.
        /// </summary>
        public static Matrix Transform(Matrix value, Quaternion rotation)
        {
            Matrix rotationMatrix;
            CreateFromQuaternion(ref rotation, out rotationMatrix);
            Multiply(ref value, ref rotationMatrix, out value);
            return value;
        }

        /// <summary>
        /// Turns a GL texture transform (16 floats, column-major, texture Y up) into an engine
        /// matrix for texture coordinates whose Y runs down: v is flipped to 1 - v first, then
        /// the GL transform applies.
        /// </summary>
        public static void ToEngineFlippedYMatrix(ref Matrix result, float[] m)
        {
            result = new Matrix
            {
                M11 = m[0], M12 = m[1], M13 = m[2], M14 = m[3],
                M21 = -m[4], M22 = -m[5], M23 = -m[6], M24 = -m[7],
                M31 = m[8], M32 = m[9], M33 = m[10], M34 = m[11],
                M41 = m[12] + m[4], M42 = m[13] + m[5], M43 = m[14] + m[6], M44 = m[15] + m[7],
            };
        }

        public static Matrix operator *(Matrix matrix1, Matrix matrix2)
        {
            Multiply(ref matrix1, ref matrix2, out matrix1);
            return matrix1;
        }
    }
}
