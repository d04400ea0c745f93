/*
 * Position-only vertex with a one-element layout of 12 bytes, built once by the static constructor
 * and shared through the static field and the IBasicVertex property.
 */
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics.VertexFormats
{
    public struct VertexPosition : IBasicVertex
    {
        public Vector3 Position;

        public static readonly VertexBufferFormat VertexFormat;

        VertexBufferFormat IBasicVertex.VertexFormat
        {
            get { return VertexFormat; }
        }

		/// <summary>
		/// Constructor for a new VertexPosition
		/// </summary>
		/// <param name="position">Coordinates of the vertex</param>
		public VertexPosition(Vector3 position)
		{
			this.Position = position;
		}
	
        /// <summary>
        /// Runs once before first use of the type, so every VertexPosition shares this single
        /// format instance.
        /// </summary>
        static VertexPosition()
        {
            var vertexElements = new[] 
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0)
            };
            VertexFormat = new VertexBufferFormat(vertexElements);
        }        
    }
}
