/*
 * Vertex with position, color and texture coordinates; the static constructor builds its shared
 * layout once and the explicit IBasicVertex property returns that same format.
 */
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;     

namespace WaveEngine.Common.Graphics.VertexFormats
{
    /// <summary>
    /// Field order must stay Position, Color, TexCoord to match the offsets below.
    /// </summary>
    public struct VertexPositionColorTexture : IBasicVertex
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 TexCoord;

        public static readonly VertexBufferFormat VertexFormat;

        VertexBufferFormat IBasicVertex.VertexFormat
        {
            get { return VertexFormat; }
        }

		/// <summary>
		/// Constructor for a new VertexPositionColorTexture
		/// </summary>
		/// <param name="position">Coordinates of the vertex</param>
		/// <param name="color">Color at this coordinate</param>
		/// <param name="texCoord">Texture coordinates at this coordinate</param>
		public VertexPositionColorTexture(Vector3 position, Color color, Vector2 texCoord)
		{
			this.Position = position;
			this.Color = color;
			this.TexCoord = texCoord;
		}

        static VertexPositionColorTexture()
        {
            // Offsets follow field order: position 0 to 12, color 12 to 16, texture coordinates 16
            // to 24, so the stride is 12 + 4 + 8 = 24 bytes.
            var vertexElements = new[] 
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElementProperties(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
                new VertexElementProperties(16, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
            };
            VertexFormat = new VertexBufferFormat(vertexElements);
        }
    }
}
