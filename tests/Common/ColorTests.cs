using System;
using System.Runtime.InteropServices;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using Xunit;

namespace Tests.Common
{
    public class ColorTests
    {
        [Fact]
        public void PacksAsFourBytesInOrderRGBA()
        {
            var bytes = MemoryMarshal.AsBytes(new[] { new Color(1, 2, 3, 4) }.AsSpan());

            Assert.Equal(4, Marshal.SizeOf<Color>());
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, bytes.ToArray());
        }

        [Fact]
        public void ConvertsToVectorsAsZeroToOne()
        {
            var color = new Color(255, 0, 51, 102);
            var v3 = new Vector3();
            var v4 = new Vector4();

            color.ToVector3(ref v3);
            color.ToVector4(ref v4);

            Assert.Equal((1f, 0f, 0.2f), (v3.X, v3.Y, v3.Z));
            Assert.Equal((1f, 0f, 0.2f, 0.4f), (v4.X, v4.Y, v4.Z, v4.W));
        }

        [Fact]
        public void MultiplyScalesEveryChannelAndClamps()
        {
            Assert.True(Color.White * 0.5f == new Color(128, 128, 128, 128));
            Assert.True(new Color(200, 10, 0, 255) * 2f == new Color(255, 20, 0, 255));
        }
    }
}
