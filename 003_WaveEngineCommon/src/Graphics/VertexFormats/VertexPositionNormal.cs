/*
 * Vertex with a position and a normal, both Vector3, sharing one layout that the static
 * constructor builds once.
 */
using WaveEngine.Common.Math;     

namespace WaveEngine.Common.Graphics.VertexFormats
{
    public struct VertexPositionNormal : IBasicVertex
    {
        public Vector3 Position;
		public Vector3 Normal;

        public static readonly VertexBufferFormat VertexFormat;

        /// <summary>
        /// Lets code that holds only an IBasicVertex get the shared format.
        /// </summary>
        VertexBufferFormat IBasicVertex.VertexFormat
        {
            get { return VertexFormat; }
        }

		/// <summary>
		/// Constructor for a new VertexPositionNormal
		/// </summary>
		/// <param name="position">Coordinates of the vertex</param>
		/// <param name="normal">Normal vector at this coordinate</param>
		public VertexPositionNormal(Vector3 position, Vector3 normal)
		{
			this.Position = position;
			this.Normal = normal;                    
		}
	
        static VertexPositionNormal()
        {
            // Normal sits right after the 12-byte position, giving 12 + 12 = 24 bytes per vertex;
            // the offsets assume the fields stay in this declared order.
            var vertexElements = new[] 
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),                
                new VertexElementProperties(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0)
            };
            VertexFormat = new VertexBufferFormat(vertexElements);
        }
    }
}
