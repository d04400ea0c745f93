/*
 * Abstract texture holding dimensions, format, level and face counts and raw data as byte arrays;
 * subclasses supply Unload and GetData, and hashing uses TextureHandle alone.
 */
namespace WaveEngine.Common.Graphics
{
	public abstract class Texture
	{
		#region Public methods

		public abstract void Unload();

		public abstract Color[] GetData();

		public override int GetHashCode()
		{
			return this.TextureHandle.GetHashCode();
		}

		#endregion

		#region Properties

		public uint TextureHandle { get; set; }

		public TextureType Type { get; set; }

		public PixelFormat Format { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public int Levels { get; set; }

		public virtual int Faces { get; set; }

		public byte[][][] Data { get; set; }

		#endregion
	}
}
