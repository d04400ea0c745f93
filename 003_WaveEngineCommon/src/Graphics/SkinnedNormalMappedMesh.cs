using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Skinned submesh, contains a set of vertices and indices to be rendered,
    /// and the name of the material assigned.
    /// </summary>
	public class SkinnedNormalMappedMesh : Mesh
	{
		#region Contructor

		/// <summary>
		/// Shares the same SkinnedVertexBuffer requirement as SkinnedMesh; the buffer is typed as
		/// SkinnedVertexBuffer, not a normal-mapped one.
		/// </summary>
		public SkinnedNormalMappedMesh(int vertexOffset, int numVertices, int startIndex, int primitiveCount,
			SkinnedVertexBuffer vertexBuffer, IndexBuffer indexBuffer)
			: base(vertexOffset, numVertices, startIndex, primitiveCount, vertexBuffer, indexBuffer)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Writes skinned vertices through the SkinnedVertex layout of the buffer.
		/// </summary>
		public void SetBones(Matrix[] bones, bool skinNormals)
		{
			(this.VertexBuffer as SkinnedVertexBuffer).SkinVertices(bones, skinNormals);
		}
		#endregion
	}
}
