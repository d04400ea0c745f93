/*
 * Checks the engine's matrix and vector math against hand-worked results: multiplication order,
 * inversion and transpose, view and projection matrices, vector and quaternion transforms, a
 * flipped texture matrix, struct sizes and binary reads. Each test compares results through the
 * Near helpers. Project gives the clip-space point by computing w from the matrix's fourth column
 * and dividing the transformed point by it.
 */
using System.IO;
using System.Runtime.CompilerServices;
using WaveEngine.Common.Math;
using Xunit;

namespace Tests.Common
{
    public class MathMatrixTests
    {
        internal static void Near(Vector3 expected, Vector3 actual)
        {
            // A squared length under 1e-6 means the two vectors differ by less than 0.001.
            Assert.True((expected - actual).LengthSquared() < 1e-6f, $"expected ({expected.X}, {expected.Y}, {expected.Z}) got ({actual.X}, {actual.Y}, {actual.Z})");
        }

        /// <summary>
        /// Covers all 16 entries: the first three of each row, the fourth column's top three, then
        /// M44 to 4 decimal places.
        /// </summary>
        private static void Near(Matrix expected, Matrix actual)
        {
            Near(new Vector3(expected.M11, expected.M12, expected.M13), new Vector3(actual.M11, actual.M12, actual.M13));
            Near(new Vector3(expected.M21, expected.M22, expected.M23), new Vector3(actual.M21, actual.M22, actual.M23));
            Near(new Vector3(expected.M31, expected.M32, expected.M33), new Vector3(actual.M31, actual.M32, actual.M33));
            Near(new Vector3(expected.M41, expected.M42, expected.M43), new Vector3(actual.M41, actual.M42, actual.M43));
            Near(new Vector3(expected.M14, expected.M24, expected.M34), new Vector3(actual.M14, actual.M24, actual.M34));
            Assert.Equal(expected.M44, actual.M44, 4);
        }

        /// <summary>Point times matrix, divided by w.</summary>
        private static Vector3 Project(Vector3 p, Matrix m)
        {
            // w is (x, y, z, 1) dotted with the fourth column, because the point is a row vector
            // on the left of the matrix.
            float w = (p.X * m.M14) + (p.Y * m.M24) + (p.Z * m.M34) + m.M44;
            return Vector3.Transform(p, m) / w;
        }

        [Fact]
        public void MultiplyAppliesLeftFirstAndAllowsAliasedResult()
        {
            Matrix scale = Matrix.CreateScale(new Vector3(2));
            Matrix move = Matrix.CreateTranslation(new Vector3(1, 0, 0));
            // The left operand applies first. Scaling (1,1,1) gives (2,2,2), and moving gives
            // (3,2,2). The other order gives (2,1,1) and then (4,2,2).
            Near(new Vector3(3, 2, 2), Vector3.Transform(Vector3.One, scale * move));
            Near(new Vector3(4, 2, 2), Vector3.Transform(Vector3.One, move * scale));

            // m is both input and output, so Multiply has to read both inputs before it writes any
            // of m.
            Matrix m = scale;
            Matrix.Multiply(ref m, ref move, out m);
            Near(scale * move, m);
        }

        [Fact]
        public void InvertAndTransposeUndoTheirMatrix()
        {
            Matrix m;
            Matrix.CreateFromYawPitchRoll(0.3f, -1.1f, 2f, out m);
            // Scale, rotation and translation are all present, so the inverse has to undo all
            // three.
            m = Matrix.CreateScale(new Vector3(2, 3, 0.5f)) * m * Matrix.CreateTranslation(new Vector3(5, -7, 9));
            Matrix inverse;
            Matrix.Invert(ref m, out inverse);
            Near(Matrix.Identity, m * inverse);

            Matrix projection = Matrix.CreatePerspectiveFieldOfView(1f, 1.5f, 0.5f, 50f);
            Matrix.Invert(ref projection, out inverse);
            Near(Matrix.Identity, inverse * projection);

            // Transpose runs with t as both input and output. M12 moves to M21, M34 to M43 and M41
            // to M14, and M12 takes the old M21, which is 0.
            Matrix t = new Matrix { M12 = 5, M34 = 7, M41 = 9 };
            Matrix.Transpose(ref t, out t);
            Assert.Equal((5f, 7f, 9f, 0f), (t.M21, t.M43, t.M14, t.M12));
        }

        [Fact]
        public void LookAtAndProjectionsMapToViewAndClipSpace()
        {
            Vector3 eye = new Vector3(0, 0, 10), target = Vector3.Zero, up = Vector3.Up;
            Matrix view;
            Matrix.CreateLookAt(ref eye, ref target, ref up, out view);
            Near(new Vector3(0, 0, -10), Vector3.Transform(target, view));
            Near(new Vector3(1, 2, -10), Vector3.Transform(new Vector3(1, 2, 0), view));

            eye = new Vector3(5, 0, 0);
            Matrix.CreateLookAt(ref eye, ref target, ref up, out view);
            Near(new Vector3(0, 0, -5), Vector3.Transform(target, view));
            // From an eye at (5,0,0), view forward is world -x. So (1,0,0) is 4 away at z -4, and
            // world +z lands at view x -1.
            Near(new Vector3(0, 0, -4), Vector3.Transform(new Vector3(1, 0, 0), view));
            Near(new Vector3(-1, 0, -5), Vector3.Transform(new Vector3(0, 0, 1), view));

            Matrix perspective = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, 2f, 1f, 100f);
            // The near plane at z -1 maps to depth 0 and the far plane at -100 maps to depth 1.
            Near(Vector3.Zero, Project(new Vector3(0, 0, -1), perspective));
            Near(new Vector3(0, 0, 1), Project(new Vector3(0, 0, -100), perspective));
            // With a 90° field of view, the half-height at distance 10 is 10. With aspect 2 the
            // half-width is 20, so (20,-10) lands on the corner (1,-1).
            Near(new Vector3(1, -1, Project(new Vector3(0, 0, -10), perspective).Z), Project(new Vector3(20, -10, -10), perspective));

            Matrix ortho;
            // Top 0 and bottom 480 make y point down in pixels. Near 0 and far -1 map z 0.5 to
            // depth 0.5.
            Matrix.CreateOrthographicOffCenter(0, 800, 480, 0, 0, -1, out ortho);
            Near(new Vector3(-1, 1, 0), Vector3.Transform(Vector3.Zero, ortho));
            Near(new Vector3(1, -1, 0.5f), Vector3.Transform(new Vector3(800, 480, 0.5f), ortho));
        }

        [Fact]
        public void VectorsTransformByMatrixAndQuaternion()
        {
            Matrix m = Matrix.CreateRotationZ(MathHelper.PiOver2) * Matrix.CreateTranslation(new Vector3(10, 0, 0));
            Vector2 p = new Vector2(1, 0);
            Vector2.Transform(ref p, ref m, out p);
            // (1,0) rotated 90° is (0,1), and the move makes it (10,1). Rounding to 4 places drops
            // float error.
            Assert.Equal(new Vector2(10, 1), new Vector2((float)System.Math.Round(p.X, 4), (float)System.Math.Round(p.Y, 4)));

            Vector3[] points = { new Vector3(0, 1, 0), new Vector3(0, 0, 1) };
            Matrix rx = Matrix.CreateRotationX(MathHelper.PiOver2);
            // The same array serves as source and destination.
            Vector3.Transform(points, ref rx, points);
            Near(new Vector3(0, 0, 1), points[0]);
            Near(new Vector3(0, -1, 0), points[1]);

            Matrix yaw;
            Matrix.CreateFromYawPitchRoll(MathHelper.PiOver2, 0, 0, out yaw);
            Near(new Vector3(0, 0, -1), Vector3.Transform(new Vector3(1, 0, 0), yaw));

            Quaternion q = Quaternion.Identity;
            Matrix rotation;
            Matrix.CreateFromYawPitchRoll(0.4f, 1.2f, -2.5f, out rotation);
            // The quaternion made from the matrix is turned back into a matrix, which must match
            // the original.
            Quaternion.CreateFromRotationMatrix(ref rotation, ref q);
            Near(rotation, Matrix.Transform(Matrix.Identity, q));
        }

        [Fact]
        public void GlTextureTransformIsFlippedInY()
        {
            // Entry 12 is the x translation. So (0.5, 0.2) becomes x 0.75, and the flip gives y =
            // 1 - 0.2 = 0.8.
            float[] shift = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0.25f, 0, 0, 1 };
            Matrix m = Matrix.Identity;
            Matrix.ToEngineFlippedYMatrix(ref m, shift);
            Near(new Vector3(0.75f, 0.8f, 0), Vector3.Transform(new Vector3(0.5f, 0.2f, 0), m));
        }

        [Fact]
        public void LayoutAndAssetReadsMatchVertexAndFontData()
        {
            // The sizes fix the layout: 2, 3 and 4 floats, 4 bytes, and 16 floats.
            Assert.Equal((8, 12, 16, 4, 64), (Unsafe.SizeOf<Vector2>(), Unsafe.SizeOf<Vector3>(), Unsafe.SizeOf<Vector4>(), Unsafe.SizeOf<Byte4>(), Unsafe.SizeOf<Matrix>()));

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // The four ints are read back as X, Y, Width, Height in that order, and the three
            // floats are read back as a Vector3.
            writer.Write(1); writer.Write(2); writer.Write(30); writer.Write(40);
            writer.Write(0.5f); writer.Write(-1f); writer.Write(2f);
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            Rectangle r = reader.ReadRectangle();
            Assert.Equal((1, 2, 30, 40), (r.X, r.Y, r.Width, r.Height));
            Assert.True(reader.ReadVector3() == new Vector3(0.5f, -1f, 2f));
        }
    }
}
