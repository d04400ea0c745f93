/*
 * Describes one drawable range: the vertex and index buffers to read, plus the offsets and counts
 * that select part of them for drawing.
 */
using WaveEngine.Common.Graphics;

namespace WaveEngine.Common.Graphics
{
    public class Mesh
    {
        public VertexBuffer VertexBuffer;

        public IndexBuffer IndexBuffer;

        public int VertexOffset;

        public int NumVertices;

        public int StartIndex;

        public int PrimitiveCount;

        public string Name;

        public Mesh(
            int vertexOffset,
            int numVertices,
            int startIndex,
            int primitiveCount,
            VertexBuffer vertexBuffer,
            IndexBuffer indexBuffer)
        {
            this.VertexOffset = vertexOffset;
            this.NumVertices = numVertices;
            this.StartIndex = startIndex;
            this.PrimitiveCount = primitiveCount;
            this.VertexBuffer = vertexBuffer;
            // Both buffers are stored by reference and no argument is checked; Name stays null
            // until set.
            this.IndexBuffer = indexBuffer;
        }
    }
}
