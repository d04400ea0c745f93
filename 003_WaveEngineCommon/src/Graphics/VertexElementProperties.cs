/*
 * Describes one element of a vertex layout: its byte offset, data format, usage and usage index,
 * with value equality over those four fields and a byte size derived from the format.
 */
using System;

namespace WaveEngine.Common.Graphics
{
	public struct VertexElementProperties : IEquatable<VertexElementProperties>
	{
		public int Offset;
		public VertexElementFormat Format;
		public VertexElementUsage Usage;
		public int UsageIndex;

		/// <summary>
		/// Size in bytes per format, for example 12 for Vector3; any format not listed gives 0,
		/// which then adds nothing to a VertexBufferFormat stride.
		/// </summary>
		public int Size
		{
			get
			{
				switch (this.Format)
				{
				case VertexElementFormat.Single:
				case VertexElementFormat.Color:
				case VertexElementFormat.Byte4:
				case VertexElementFormat.Short2:
				case VertexElementFormat.NormalizedShort2:
				case VertexElementFormat.HalfVector2:
					return 4;

				case VertexElementFormat.Vector2:
				case VertexElementFormat.Short4:
				case VertexElementFormat.NormalizedShort4:
				case VertexElementFormat.HalfVector4:
					return 8;

				case VertexElementFormat.Vector3:
					return 12;

				case VertexElementFormat.Vector4:
					return 16;

				default:
					return 0;
				}
			}
		}

		public VertexElementProperties(int offset, VertexElementFormat format, VertexElementUsage usage, int usageIndex)
		{
			this.Offset = offset;
			this.Format = format;
			this.Usage = usage;
			this.UsageIndex = usageIndex;
		}

		/// <summary>
		/// Size is not compared since it follows from Format.
		/// </summary>
		public bool Equals(VertexElementProperties other)
		{
			return this.Offset == other.Offset &&
				this.Format == other.Format &&
				this.Usage == other.Usage &&
				this.UsageIndex == other.UsageIndex;
		}

		public override bool Equals(object obj)
		{
			bool result = false;

			if (obj is VertexElementProperties)
			{
				result = this.Equals((VertexElementProperties)obj);
			}

			return result;
		}

		/// <summary>
		/// Multiply-and-add with 17 and 29 mixes the four fields in order; overflow wraps in the
		/// default unchecked context.
		/// </summary>
		public override int GetHashCode()
		{
			int hashCode = 17;
			hashCode = (hashCode * 29) + this.Offset.GetHashCode();
			hashCode = (hashCode * 29) + this.Format.GetHashCode();
			hashCode = (hashCode * 29) + this.Usage.GetHashCode();
			hashCode = (hashCode * 29) + this.UsageIndex.GetHashCode();
			return hashCode;
		}

		/// <summary>
		/// Struct operands are never null, so the operators forward straight to Equals.
		/// </summary>
		public static bool operator ==(VertexElementProperties value1, VertexElementProperties value2)
		{
			return value1.Equals(value2);
		}

		public static bool operator !=(VertexElementProperties value1, VertexElementProperties value2)
		{
			return !value1.Equals(value2);
		}
	}
}
