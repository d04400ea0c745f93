/*
 * Texture that only records the width and height it is given; Unload does nothing and GetData
 * throws NotImplementedException.
 */
using System;

namespace WaveEngine.Common.Graphics
{
	public class RenderTarget : Texture
	{
		#region Constructor

		public RenderTarget(int width, int height)
		{
			this.Width = width;
			this.Height = height;
		}

		#endregion

		#region Public methods

		public override void Unload()
		{
		}

		public override Color[] GetData()
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
