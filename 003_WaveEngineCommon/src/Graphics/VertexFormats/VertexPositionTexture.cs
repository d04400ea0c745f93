/*
 * Vertex with a position and texture coordinates, sharing one layout built once by the static
 * constructor.
 */
using WaveEngine.Common.Math;   

namespace WaveEngine.Common.Graphics.VertexFormats
{
    public struct VertexPositionTexture : IBasicVertex
    {
        public Vector3 Position;

        public Vector2 TexCoord;

        public static readonly VertexBufferFormat VertexFormat;

        /// <summary>
        /// Returns the shared static format to code holding an IBasicVertex.
        /// </summary>
        VertexBufferFormat IBasicVertex.VertexFormat
        {
            get { return VertexFormat; }
        }

		/// <summary>
		/// Constructor for a new VertexPositionTexture
		/// </summary>
		/// <param name="position">Coordinates of the vertex</param>
		/// <param name="texCoord">Texture coordinates at this coordinate</param>
		public VertexPositionTexture(Vector3 position, Vector2 texCoord)
		{
			this.Position = position;
			this.TexCoord = texCoord;
		}

        static VertexPositionTexture()
        {
            // Texture coordinates start at 12, right after the Vector3 position, and the sizes 12
            // + 8 give a 20-byte stride; the offsets assume the declared field order.
            var vertexElements = new[] 
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),                
                new VertexElementProperties(12, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
            };
            VertexFormat = new VertexBufferFormat(vertexElements);
        }
    }
}
