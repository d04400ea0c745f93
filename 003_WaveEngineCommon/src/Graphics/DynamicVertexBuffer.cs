/*
 * A vertex buffer subtype whose constructor only passes the format on.
 */
using WaveEngine.Common.Graphics;

namespace WaveEngine.Common.Graphics
{
    public class DynamicVertexBuffer : VertexBuffer
    {
        public DynamicVertexBuffer(VertexBufferFormat format)
            : base(format)
        {
        }
    }
}
