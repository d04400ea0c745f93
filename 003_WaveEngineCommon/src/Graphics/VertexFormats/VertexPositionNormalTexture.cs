/*
 * Vertex with position, normal and texture coordinates; its layout is built once by the static
 * constructor and shared by every instance through the static field and the IBasicVertex property.
 */
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics.VertexFormats
{
    /// <summary>
    /// Keep the field order as declared, since the layout offsets rely on it.
    /// </summary>
    public struct VertexPositionNormalTexture : IBasicVertex
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TexCoord;

        public static readonly VertexBufferFormat VertexFormat;

        VertexBufferFormat IBasicVertex.VertexFormat
        {
            get { return VertexFormat; }
        }

		/// <summary>
		/// Constructor for a new VertexPositionNormalTexture
		/// </summary>
		/// <param name="position">Coordinates of the vertex</param>
		/// <param name="normal">Normal vector at this coordinate</param>
		/// <param name="texCoord">Texture coordinates at this coordinate</param>
		public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 texCoord)
		{
			this.Position = position;
			this.Normal = normal;            
			this.TexCoord = texCoord;
		}
		        
        static VertexPositionNormalTexture()
        {
            // Offsets 0, 12 and 24 follow the field order, and the sizes 12, 12 and 8 sum to a
            // 32-byte stride.
            var vertexElements = new[] 
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),                
                new VertexElementProperties(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),                
                new VertexElementProperties(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
            };
            VertexFormat = new VertexBufferFormat(vertexElements);
        }
    }
}
