using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Skinned submesh, contains a set of vertices and indices to be rendered,
    /// and the name of the material assigned.
    /// </summary>
	public class SkinnedMesh : Mesh
	{
		#region Contructor

		/// <summary>
		/// The vertex buffer must be a SkinnedVertexBuffer, since SetBones casts it back to that
		/// type.
		/// </summary>
		public SkinnedMesh(int vertexOffset, int numVertices, int startIndex, int primitiveCount,
			SkinnedVertexBuffer vertexBuffer, IndexBuffer indexBuffer)
			: base(vertexOffset, numVertices, startIndex, primitiveCount, vertexBuffer, indexBuffer)
		{
		}
		#endregion

		#region Public Methods
		
		/// <summary>
		/// Skins the CPU vertex copy into the buffer data; bones must hold an entry for every blend
		/// index the vertices use.
		/// </summary>
		public void SetBones(Matrix[] bones, bool skinNormals)
		{
			(this.VertexBuffer as SkinnedVertexBuffer).SkinVertices(bones, skinNormals);
		}
		#endregion
	}
}
