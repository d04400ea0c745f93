/*
 * Skinned vertex whose explicit layout puts position, texture coordinates, two bone indices and
 * two bone weights first, then normal, binormal and tangent, for 68 bytes in all. The static
 * constructor builds a VertexBufferFormat whose element offsets repeat the FieldOffset values, and
 * SkinnedVertexBuffer both copies these vertices and writes Position, Normal, Binormal and Tangent
 * through this layout.
 */
using System.Runtime.InteropServices;
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics.VertexFormats
{
	/// <summary>
	/// Size 68 equals the stride summed from the format's elements; any FieldOffset change must be
	/// mirrored in the element list below, or the format and the memory disagree.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 68)]
    public struct SkinnedVertex : IBasicVertex
    {
		[FieldOffset(0)]
		public Vector3 Position;

		[FieldOffset(12)]
		public Vector2 TexCoord;

		[FieldOffset(20)]
		public Byte4 BlendIndices;

		[FieldOffset(24)]
		public Vector2 BlendWeights;

		[FieldOffset(32)]
		public Vector3 Normal;

		[FieldOffset(44)]
		public Vector3 Binormal;

		[FieldOffset(56)]
		public Vector3 Tangent;

        public static readonly VertexBufferFormat VertexFormat;

        VertexBufferFormat IBasicVertex.VertexFormat
        {
            get { return VertexFormat; }
        }

		/// <summary>
		/// Constructor for a new SkinnedVertex
		/// </summary>
		/// <param name="position">Coordinates of the vertex</param>
		/// <param name="normal">Normal vector at this coordinate</param>
		/// <param name="texCoord">Texture coordinates at this coordinate</param>
		/// <param name="blendIndices">Indices of the matrices affecting this vertex</param>
		/// <param name="blendWeights">Weights of the matrices above</param>
		public SkinnedVertex(Vector3 position, Vector3 normal, Vector2 texCoord,
											Byte4 blendIndices, Vector2 blendWeights)
		{
			this.Position = position;
			this.Normal = normal;
			this.TexCoord = texCoord;
			this.BlendIndices = blendIndices;
			this.BlendWeights = blendWeights;
            // Binormal and tangent get zero vectors because every field must be assigned and the
            // constructor takes no values for them.
            this.Binormal = Vector3.Zero;
            this.Tangent = Vector3.Zero;
		}

        static SkinnedVertex()
        {
            // Offsets run back to back, each the previous offset plus its Size, for example
            // BlendWeights at 24 plus 8 puts Normal at 32.
            var vertexElements = new[]
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElementProperties(12, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
                new VertexElementProperties(20, VertexElementFormat.Byte4, VertexElementUsage.BlendIndices, 0),
                new VertexElementProperties(24, VertexElementFormat.Vector2, VertexElementUsage.BlendWeight, 0),
                
                new VertexElementProperties(32, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElementProperties(44, VertexElementFormat.Vector3, VertexElementUsage.Binormal, 0),
                new VertexElementProperties(56, VertexElementFormat.Vector3, VertexElementUsage.Tangent, 0),
            };
            VertexFormat = new VertexBufferFormat(vertexElements);
        }
    }
}
