/*
 * Vertex with position, normal, color and texture coordinates, sharing one layout that the static
 * constructor builds before first use and the explicit IBasicVertex property returns.
 */
using WaveEngine.Common.Math;     

namespace WaveEngine.Common.Graphics.VertexFormats
{
    /// <summary>
    /// The declared field order Position, Normal, Color, TexCoord is what the offsets below assume.
    /// </summary>
    public struct VertexPositionNormalColorTexture : IBasicVertex
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Color Color;
        public Vector2 TexCoord;

        public static readonly VertexBufferFormat VertexFormat;

        /// <summary>
        /// Returns the static format, so code working through IBasicVertex gets the same shared
        /// instance.
        /// </summary>
        VertexBufferFormat IBasicVertex.VertexFormat
        {
            get { return VertexFormat; }
        }
        
		/// <summary>
		/// Constructor for a new VertexPositionNormalColorTexture
		/// </summary>
		/// <param name="position">Coordinates of the vertex</param>
		/// <param name="normal">Normal vector at this coordinate</param>
		/// <param name="color">Vertex color at this coordinate</param>
		/// <param name="texCoord">Texture coordinate at this coordinate</param>
		public VertexPositionNormalColorTexture(Vector3 position, Vector3 normal, Color color, Vector2 texCoord)
		{
			this.Position = position;
			this.Normal = normal;            
			this.Color = color;
			this.TexCoord = texCoord;
		}

        static VertexPositionNormalColorTexture()
        {
            // Each offset is the previous one plus its size: position 0, normal 12, color 24,
            // texture coordinates 28, ending at 36, the stride.
            var vertexElements = new[] 
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),                
                new VertexElementProperties(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElementProperties(24, VertexElementFormat.Color, VertexElementUsage.Color, 0),
                new VertexElementProperties(28, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
            };
            VertexFormat = new VertexBufferFormat(vertexElements);
        }
    }
}
