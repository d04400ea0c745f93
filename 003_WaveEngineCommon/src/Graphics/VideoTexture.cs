/*
 * Texture whose texture-coordinate transform starts as the identity matrix; Unload does nothing
 * and GetData throws NotImplementedException.
 */
using System;
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
	public class VideoTexture : Texture
	{
		public Matrix TextCoordTransform { get; set; }

		public VideoTexture()
		{
			this.TextCoordTransform = Matrix.Identity;
		}
        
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
