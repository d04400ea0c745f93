/*
 * Keeps a CPU copy of skinned vertices and rewrites the native vertex buffer with their
 * bone-blended positions and, optionally, normals, binormals and tangents. SetData stores the
 * untouched source vertices in CpuVertices and then forwards the same data to the base buffer.
 * SkinVertices then reads each source vertex, blends up to two bone matrices by its weights,
 * transforms the vertex, and writes the result through the buffer's Data pointer. Because skinning
 * always starts from CpuVertices, repeated calls with new bone poses never build on earlier
 * results. SetData with a positive count must run before SkinVertices, and CpuVertices must hold
 * at least VertexCount entries.
 */
using System;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
	public class SkinnedVertexBuffer : VertexBuffer
	{
		/// <summary>
		/// Bone weights below this are ignored; with weights 0.97 and 0.03 only the first bone
		/// contributes, with a weight of 1.
		/// </summary>
		private const float Threshold = 0.05f;

		/// <summary>
		/// Scratch results for the vertex being skinned, shared by every instance and overwritten
		/// for each vertex.
		/// </summary>
		private static Vector3 outPosition;
		private static Vector3 outNormal;
	    private static Vector3 outBinormal;
	    private static Vector3 outTangent; 

		/// <summary>
		/// Source vertices as passed to SetData; SkinVertices reads from here, never from the
		/// native buffer.
		/// </summary>
		public VertexFormats.SkinnedVertex[] CpuVertices;


		public SkinnedVertexBuffer(VertexBufferFormat vertexFormat)
			: base(vertexFormat)
		{
		}

		#region Public Methods

		/// <summary>
		/// A null array becomes count 0, so the three-argument SetData skips the CPU copy, keeping
		/// any earlier CpuVertices, and still passes the call to the base buffer.
		/// </summary>
		public override void SetData<T>(T[] data)
		{
			int count = 0;
			if (data != null)
			{
				count = data.Length;
			}

			this.SetData(data, count);
		}

		public override void SetData<T>(T[] data, int count)
		{
			this.SetData(data, count, 0);
		}

		/// <summary>
		/// Array.Copy into a SkinnedVertex array only succeeds when T is SkinnedVertex; a fresh
		/// array is allocated each time, so CpuVertices never aliases the caller's array.
		/// </summary>
		public override void SetData<T>(T[] data, int count, int offset)
		{
			if (count > 0)
			{
				this.CpuVertices = new VertexFormats.SkinnedVertex[count];
				Array.Copy(data, offset, this.CpuVertices, 0, count);
			}

			// The base buffer receives the same data, count and offset, including a count of 0.
			base.SetData(data, count, offset);
		}


		/// <summary>
		/// bones is indexed by each vertex's BlendIndices.X and Y, so it must cover every index
		/// used; skinNormals also decides whether Normal, Binormal and Tangent are written at all,
		/// leaving them untouched in the buffer when false.
		/// </summary>
		public void SkinVertices(Matrix[] bones, bool skinNormals)
		{
			// Only the 3x4 part M11 to M43 is ever rewritten; the fourth column keeps its identity
			// values and is never read. Every path that sets modified first overwrites all twelve
			// entries, so nothing carries over from the previous vertex.
			Matrix currentSkinningMatrix = Matrix.Identity;

            unsafe
			{
				SkinnedVertex* vertex;
				IntPtr ptr = this.Data;
				for (int i = 0; i < this.VertexCount; i++)
				{
					// Each step reinterprets the current byte position as a SkinnedVertex, so the
					// buffer layout must match that struct, with Stride bytes per vertex.
					vertex = (SkinnedVertex*)ptr;

					bool modified = false;

                    SkinnedVertex vToSkin = CpuVertices[i];

                    Vector2 blendWeights = vToSkin.BlendWeights;
					float w0 = blendWeights.X;
					float w1 = blendWeights.Y;

					// A weight below the threshold goes to the other bone, so the weights used still
					// sum to one.
					if (w0 >= Threshold && w1 < Threshold)
					{
						w0 += w1;
					}
					else if (w1 >= Threshold && w0 < Threshold)
					{
						w1 += w0;
					}

					// Example: weights 0.6 and 0.4 both pass and give 0.6*B0 + 0.4*B1; weights
					// 0.04 and 0.03 both fail, so modified stays false and the source vertex is
					// copied unchanged.
					if (w0 >= Threshold)
					{
						// el primer weight es igual o superior a Threshold
                        int i0 = vToSkin.BlendIndices.X;
						unsafe
						{
							// fixed pins the bone element so its fields can be read through a
							// pointer; an index past the array's end throws
							// IndexOutOfRangeException before pinning.
							fixed (Matrix* m = &bones[i0])
							{
								currentSkinningMatrix.M11 = m->M11 * w0;
								currentSkinningMatrix.M12 = m->M12 * w0;
								currentSkinningMatrix.M13 = m->M13 * w0;
								currentSkinningMatrix.M21 = m->M21 * w0;
								currentSkinningMatrix.M22 = m->M22 * w0;
								currentSkinningMatrix.M23 = m->M23 * w0;
								currentSkinningMatrix.M31 = m->M31 * w0;
								currentSkinningMatrix.M32 = m->M32 * w0;
								currentSkinningMatrix.M33 = m->M33 * w0;
								currentSkinningMatrix.M41 = m->M41 * w0;
								currentSkinningMatrix.M42 = m->M42 * w0;
								currentSkinningMatrix.M43 = m->M43 * w0;
							}
						}

						modified = true;
					}

					if (w1 >= Threshold)
					{
						// el segundo weight es igual o superior a Threshold
                        int i1 = vToSkin.BlendIndices.Y;

						unsafe
						{
							fixed (Matrix* m = &bones[i1])
							{
								// modified tells whether the first bone already filled the matrix,
								// choosing between adding to it and overwriting it.
								if (modified)
								{
									// hay componente del primer bone
									currentSkinningMatrix.M11 = currentSkinningMatrix.M11 + (m->M11 * w1);
									currentSkinningMatrix.M12 = currentSkinningMatrix.M12 + (m->M12 * w1);
									currentSkinningMatrix.M13 = currentSkinningMatrix.M13 + (m->M13 * w1);
									currentSkinningMatrix.M21 = currentSkinningMatrix.M21 + (m->M21 * w1);
									currentSkinningMatrix.M22 = currentSkinningMatrix.M22 + (m->M22 * w1);
									currentSkinningMatrix.M23 = currentSkinningMatrix.M23 + (m->M23 * w1);
									currentSkinningMatrix.M31 = currentSkinningMatrix.M31 + (m->M31 * w1);
									currentSkinningMatrix.M32 = currentSkinningMatrix.M32 + (m->M32 * w1);
									currentSkinningMatrix.M33 = currentSkinningMatrix.M33 + (m->M33 * w1);
									currentSkinningMatrix.M41 = currentSkinningMatrix.M41 + (m->M41 * w1);
									currentSkinningMatrix.M42 = currentSkinningMatrix.M42 + (m->M42 * w1);
									currentSkinningMatrix.M43 = currentSkinningMatrix.M43 + (m->M43 * w1);
								}
								else
								{
									// sólo hay comonente del segundo bone
									currentSkinningMatrix.M11 = m->M11 * w1;
									currentSkinningMatrix.M12 = m->M12 * w1;
									currentSkinningMatrix.M13 = m->M13 * w1;
									currentSkinningMatrix.M21 = m->M21 * w1;
									currentSkinningMatrix.M22 = m->M22 * w1;
									currentSkinningMatrix.M23 = m->M23 * w1;
									currentSkinningMatrix.M31 = m->M31 * w1;
									currentSkinningMatrix.M32 = m->M32 * w1;
									currentSkinningMatrix.M33 = m->M33 * w1;
									currentSkinningMatrix.M41 = m->M41 * w1;
									currentSkinningMatrix.M42 = m->M42 * w1;
									currentSkinningMatrix.M43 = m->M43 * w1;
									modified = true;
								}
							}
						}
					}

					if (modified)
					{
                        // Row-vector transform: the position is multiplied by the 3x3 part and the
                        // translation row M41 to M43 is added.
                        outPosition.X = vToSkin.Position.X * currentSkinningMatrix.M11 + vToSkin.Position.Y * currentSkinningMatrix.M21 + vToSkin.Position.Z * currentSkinningMatrix.M31 + currentSkinningMatrix.M41;
                        outPosition.Y = vToSkin.Position.X * currentSkinningMatrix.M12 + vToSkin.Position.Y * currentSkinningMatrix.M22 + vToSkin.Position.Z * currentSkinningMatrix.M32 + currentSkinningMatrix.M42;
                        outPosition.Z = vToSkin.Position.X * currentSkinningMatrix.M13 + vToSkin.Position.Y * currentSkinningMatrix.M23 + vToSkin.Position.Z * currentSkinningMatrix.M33 + currentSkinningMatrix.M43;

						if (skinNormals)
						{
                            // Direction vectors use only the 3x3 part, so the translation row does
                            // not move them.
                            outNormal.X = vToSkin.Normal.X * currentSkinningMatrix.M11 + vToSkin.Normal.Y * currentSkinningMatrix.M21 + vToSkin.Normal.Z * currentSkinningMatrix.M31;
                            outNormal.Y = vToSkin.Normal.X * currentSkinningMatrix.M12 + vToSkin.Normal.Y * currentSkinningMatrix.M22 + vToSkin.Normal.Z * currentSkinningMatrix.M32;
                            outNormal.Z = vToSkin.Normal.X * currentSkinningMatrix.M13 + vToSkin.Normal.Y * currentSkinningMatrix.M23 + vToSkin.Normal.Z * currentSkinningMatrix.M33;

                            outBinormal.X = vToSkin.Binormal.X * currentSkinningMatrix.M11 + vToSkin.Binormal.Y * currentSkinningMatrix.M21 + vToSkin.Binormal.Z * currentSkinningMatrix.M31;
                            outBinormal.Y = vToSkin.Binormal.X * currentSkinningMatrix.M12 + vToSkin.Binormal.Y * currentSkinningMatrix.M22 + vToSkin.Binormal.Z * currentSkinningMatrix.M32;
                            outBinormal.Z = vToSkin.Binormal.X * currentSkinningMatrix.M13 + vToSkin.Binormal.Y * currentSkinningMatrix.M23 + vToSkin.Binormal.Z * currentSkinningMatrix.M33;

                            outTangent.X = vToSkin.Tangent.X * currentSkinningMatrix.M11 + vToSkin.Tangent.Y * currentSkinningMatrix.M21 + vToSkin.Tangent.Z * currentSkinningMatrix.M31;
                            outTangent.Y = vToSkin.Tangent.X * currentSkinningMatrix.M12 + vToSkin.Tangent.Y * currentSkinningMatrix.M22 + vToSkin.Tangent.Z * currentSkinningMatrix.M32;
                            outTangent.Z = vToSkin.Tangent.X * currentSkinningMatrix.M13 + vToSkin.Tangent.Y * currentSkinningMatrix.M23 + vToSkin.Tangent.Z * currentSkinningMatrix.M33;
						}
					}
					else
					{
                        outPosition = vToSkin.Position;
						if (skinNormals)
						{
                            outNormal = vToSkin.Normal;
                            outBinormal = vToSkin.Binormal;
                            outTangent = vToSkin.Tangent;
						}
					}
									
					// copia del vértice con el skinning ya realizado
					vertex->Position = outPosition;
					if (skinNormals)
					{
						vertex->Normal = outNormal;
						vertex->Binormal = outBinormal;
						vertex->Tangent = outTangent;
					}
					// Advances by the format's stride rather than by the struct size.
					ptr = ptr + this.VertexBufferFormat.Stride;
				}
			}
		}
		#endregion
	}
}
