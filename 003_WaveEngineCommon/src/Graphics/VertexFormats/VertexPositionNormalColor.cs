/*
 * Vertex with position, normal and color, exposing one shared layout built by the static
 * constructor and returned by the explicit IBasicVertex property.
 */
using WaveEngine.Common.Math;     

namespace WaveEngine.Common.Graphics.VertexFormats
{
    /// <summary>
    /// Field order must stay Position, Normal, Color for the offsets below to match memory.
    /// </summary>
    public struct VertexPositionNormalColor : IBasicVertex
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Color Color;

        public static readonly VertexBufferFormat VertexFormat;

        VertexBufferFormat IBasicVertex.VertexFormat
        {
            get { return VertexFormat; }
        }

        /// <summary>
		/// Constructor for a new VertexPositionNormalColor
		/// </summary>
		/// <param name="position">Coordinates of the vertex</param>
		/// <param name="normal">Normal vector at this coordinate</param>
		/// <param name="color">Vertex color at this coordinate</param>
		public VertexPositionNormalColor(Vector3 position, Vector3 normal, Color color)
		{
			this.Position = position;
			this.Normal = normal;            
            this.Color = color;
		}

        static VertexPositionNormalColor()
        {
            // Offsets 0, 12 and 24 follow the declared field order; the sizes 12, 12 and 4 give a
            // 28-byte stride.
            var vertexElements = new[] 
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),                
                new VertexElementProperties(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElementProperties(24, VertexElementFormat.Color, VertexElementUsage.Color, 0)
            };
            VertexFormat = new VertexBufferFormat(vertexElements);
        }
    }
}
