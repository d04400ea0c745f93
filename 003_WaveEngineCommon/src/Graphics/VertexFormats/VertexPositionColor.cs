/*
 * Vertex carrying a position and a color, with a shared layout of a 12-byte Vector3 at offset 0
 * and a 4-byte Color at offset 12, for a 16-byte stride.
 */
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics.VertexFormats
{
	public struct VertexPositionColor : IBasicVertex
	{
		public Vector3 Position;
		public Color Color;

		public static readonly VertexBufferFormat VertexFormat;

		VertexBufferFormat IBasicVertex.VertexFormat
		{
			get { return VertexFormat; }
		}

		/// <summary>
		/// Constructor for a new VertexPositionColor
		/// </summary>
		/// <param name="position">Coordinates of the vertex</param>
		/// <param name="color">Color at this coordinate</param>
		public VertexPositionColor(Vector3 position, Color color)
		{
			this.Position = position;
			this.Color = color;
		}
	
        static VertexPositionColor()
        {
            // Color starts at 12 because it follows the Vector3 position; the format is built once
            // and shared by every instance.
            var vertexElements = new[]
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElementProperties(12, VertexElementFormat.Color, VertexElementUsage.Color, 0)
            };
            VertexFormat = new VertexBufferFormat(vertexElements);
        }
    }
}
