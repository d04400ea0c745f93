/*
 * Vertex with position, normal, binormal, tangent, texture coordinates, two bone indices and two
 * bone weights, plus a shared VertexBufferFormat whose element offsets follow the field order. The
 * static constructor builds that format once before the type is first used, and the explicit
 * interface property hands it to code that only knows IBasicVertex.
 */
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics.VertexFormats
{
	/// <summary>
	/// With no StructLayout attribute the fields are laid out sequentially, so the offsets 0, 12,
	/// 24, 36, 48, 56 and 60 rely on this declared field order.
	/// </summary>
	public struct SkinnedNormalMappedVertex : IBasicVertex
	{
		public Vector3 Position;
		public Vector3 Normal;
		public Vector3 Binormal;
		public Vector3 Tangent;

        public Vector2 TexCoord;

		public Byte4 BlendIndices;
		public Vector2 BlendWeights;

		public static readonly VertexBufferFormat VertexFormat;

		VertexBufferFormat IBasicVertex.VertexFormat
		{
			get { return VertexFormat; }
		}

		/// <summary>
		/// Constructor for a new SkinnedNormalMappedVertex
		/// </summary>
		/// <param name="position">Coordinates of the vertex</param>
		/// <param name="normal">Normal vector at this coordinate</param>
		/// <param name="texCoord">Texture coordinates at this coordinate</param>
		/// <param name="blendIndices">Indices of the matrices affecting this vertex</param>
		/// <param name="blendWeights">Weights of the matrices above</param>
		public SkinnedNormalMappedVertex(Vector3 position, Vector3 normal, Vector2 texCoord,
											Byte4 blendIndices, Vector2 blendWeights)
		{
			this.Position = position;
			this.Normal = normal;
			this.TexCoord = texCoord;
			this.BlendIndices = blendIndices;
			this.BlendWeights = blendWeights;

            // Tangent and binormal are not constructor parameters, so they start as zero vectors,
            // meeting the rule that a struct constructor assigns every field.
            this.Tangent = Vector3.Zero;
            this.Binormal = Vector3.Zero;
		}

        static SkinnedNormalMappedVertex()
        {
            var vertexElements = new[]
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElementProperties(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElementProperties(24, VertexElementFormat.Vector3, VertexElementUsage.Binormal, 0),
                new VertexElementProperties(36, VertexElementFormat.Vector3, VertexElementUsage.Tangent, 0),
                new VertexElementProperties(48, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),

                new VertexElementProperties(56, VertexElementFormat.Byte4, VertexElementUsage.BlendIndices, 0),
				new VertexElementProperties(60, VertexElementFormat.Vector2, VertexElementUsage.BlendWeight, 0)	
            };
            VertexFormat = new VertexBufferFormat(vertexElements);
        }
	}
}
