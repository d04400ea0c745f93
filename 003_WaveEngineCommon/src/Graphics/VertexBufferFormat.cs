/*
 * Describes a vertex layout as a list of element descriptions plus a stride computed from their
 * sizes, with value equality so two formats built from equal elements compare and hash alike.
 */
using System;

namespace WaveEngine.Common.Graphics
{
    public class VertexBufferFormat : IEquatable<VertexBufferFormat>
    {
        public VertexElementProperties[] VertexElements { get; private set; }
		public int Stride { get; private set; }

        /// <summary>
        /// The array is kept by reference and Stride is summed once from each element's Size, not
        /// from offsets; for SkinnedVertex's elements 12+8+4+8+12+12+12 gives 68.
        /// </summary>
        public VertexBufferFormat(VertexElementProperties[] elements)
        {
            this.VertexElements = elements;
			this.Stride = 0;
			for (int i = 0; i < elements.Length; i++)
			{
				this.Stride += elements[i].Size;
			}
		}        
		

		/// <summary>
		/// Expects a non-null argument; Stride and length are checked first as cheap rejections
		/// before the elements are compared in order.
		/// </summary>
		public bool Equals(VertexBufferFormat other)
        {
			if (this.Stride != other.Stride)
				return false;
			
			if (this.VertexElements.Length != other.VertexElements.Length)
                return false;

            for (int i = 0; i < this.VertexElements.Length; i++)
            {
                if (this.VertexElements[i] != other.VertexElements[i])
                    return false;
            }

            return true;
        }
        
        public override bool Equals(object obj)
        {
            bool result = false;

            var vertexBufferFormat = obj as VertexBufferFormat;
            if (vertexBufferFormat != null)
            {
                result = this.Equals(vertexBufferFormat);
            }

            return result;
        }

        /// <summary>
        /// Summing ignores element order, which still keeps equal formats on equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;

            for (int i = 0; i < this.VertexElements.Length; i++)
            {
                hashCode += this.VertexElements[i].GetHashCode();
            }

            hashCode += this.Stride.GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// The reference check covers two nulls; a single null gives false without calling Equals.
        /// </summary>
        public static bool operator ==(VertexBufferFormat value1, VertexBufferFormat value2)
        {
            if (ReferenceEquals(value1, value2))
            {
                return true;
            }

            if ((object)value1 == null || (object)value2 == null)
            {
                return false;
            }

            return value1.Equals(value2);
        }

        public static bool operator !=(VertexBufferFormat value1, VertexBufferFormat value2)
        {
            return !(value1 == value2);
        }
    }
}
