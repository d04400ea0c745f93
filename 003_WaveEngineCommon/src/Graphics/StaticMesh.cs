using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
	/// <summary>
	/// Static submesh, contains a set of vertices and indices to be rendered,
	/// and the name of the material assigned.
	/// </summary>
	public class StaticMesh : Mesh
	{
		/// <summary>
		/// Collision data is stored as given; the flag is not checked against the arrays.
		/// </summary>
		public bool HasCollision;
		public Vector3[] CollisionVertices;
		public ushort[] CollisionIndices;

		public StaticMesh(int vertexOffset, int numVertices, int startIndex, int primitiveCount,
			VertexBuffer vertexBuffer, IndexBuffer indexBuffer, bool hasCollisionData, Vector3[] collisionVertices, ushort[] collisionIndices)
			: base(vertexOffset, numVertices, startIndex, primitiveCount, vertexBuffer, indexBuffer)
		{
			this.HasCollision = hasCollisionData;
			this.CollisionVertices = collisionVertices;
			this.CollisionIndices = collisionIndices;
		}

	}
}
