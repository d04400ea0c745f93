/*
 * Checks each built-in vertex struct against the VertexBufferFormat it publishes in its public
 * static VertexFormat field. It then checks that vertices set on a buffer land in unmanaged memory
 * at that stride, and that skinning still applies a small bone weight.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;
using Xunit;

namespace Tests.Common
{
    public class VertexFormatTests
    {
        [Theory]
        [InlineData(typeof(VertexPosition), 12, new[] { 0 })]
        [InlineData(typeof(VertexPositionColor), 16, new[] { 0, 12 })]
        [InlineData(typeof(VertexPositionColorTexture), 24, new[] { 0, 12, 16 })]
        [InlineData(typeof(VertexPositionNormal), 24, new[] { 0, 12 })]
        [InlineData(typeof(VertexPositionNormalColor), 28, new[] { 0, 12, 24 })]
        [InlineData(typeof(VertexPositionNormalColorTexture), 36, new[] { 0, 12, 24, 28 })]
        [InlineData(typeof(VertexPositionNormalTexture), 32, new[] { 0, 12, 24 })]
        [InlineData(typeof(VertexPositionTexture), 20, new[] { 0, 12 })]
        [InlineData(typeof(SkinnedVertex), 68, new[] { 0, 12, 20, 24, 32, 44, 56 })]
        [InlineData(typeof(SkinnedNormalMappedVertex), 68, new[] { 0, 12, 24, 36, 48, 56, 60 })]
        public void StrideMatchesStructSizeAndOffsetsAreContiguous(Type vertexType, int stride, int[] offsets)
        {
            // Reflection lets one theory cover every vertex struct, and GetValue(null) reads the
            // static field without an instance.
            var format = (VertexBufferFormat)vertexType.GetField("VertexFormat", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            var elements = format.VertexElements;

            Assert.Equal(stride, format.Stride);
            Assert.Equal(stride, Marshal.SizeOf(vertexType));
            Assert.Equal(offsets, elements.Select(e => e.Offset).ToArray());
            // The last element must end exactly at the stride, so there is no trailing space. For
            // SkinnedVertex, 56 + 12 = 68.
            Assert.Equal(stride, elements.Last().Offset + elements.Last().Size);
        }

        [Fact]
        public void VertexBufferCopiesVerticesToUnmanagedMemory()
        {
            var vertex = new VertexPositionColorTexture(new Vector3(1, 2, 3), new Color(4, 5, 6, 7), new Vector2(8, 9));
            var buffer = new VertexBuffer(VertexPositionColorTexture.VertexFormat);

            buffer.SetData(new[] { vertex, vertex });
            // Vertices are packed at the 24-byte stride, so the second one starts at Data + 24.
            var second = Marshal.PtrToStructure<VertexPositionColorTexture>(buffer.Data + 24);

            Assert.Equal(2, buffer.VertexCount);
            Assert.Equal((3f, 7, 9f), (second.Position.Z, (int)second.Color.A, second.TexCoord.Y));
        }

        [Fact]
        public void SkinningGivesAWeightBelowTheThresholdToTheOtherBone()
        {
            var vertex = new SkinnedVertex(new Vector3(1, 2, 3), Vector3.Up, Vector2.Zero, new Byte4 { Y = 1 }, new Vector2(0.96875f, 0.03125f));
            var buffer = new SkinnedVertexBuffer(SkinnedVertex.VertexFormat);
            buffer.SetData(new[] { vertex });

            // With both bones at identity, the position stays (1, 2, 3) only if the applied
            // weights total 1. Dropping the 0.03125 share alone would leave 0.96875 × (1, 2, 3) =
            // (0.96875, 1.9375, 2.90625).
            new SkinnedMesh(0, 1, 0, 0, buffer, null).SetBones(new[] { Matrix.Identity, Matrix.Identity }, false);

            Assert.Equal(new Vector3(1, 2, 3), Marshal.PtrToStructure<SkinnedVertex>(buffer.Data).Position);
        }
    }
}
