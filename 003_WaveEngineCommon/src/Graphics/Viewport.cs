/*
 * Immutable screen rectangle with a depth range; every property is set only by a constructor.
 */
namespace WaveEngine.Common.Graphics
{
	public class Viewport
	{
		#region Properties

		public float X { get; private set; }
		public float Y { get; private set; }
		public float Width { get; private set; }
		public float Height { get; private set; }
		public float MinDepth { get; private set; }
		public float MaxDepth { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Uses the default depth range 0 to 1 by chaining to the six-argument constructor.
		/// </summary>
		public Viewport(float x, float y, float width, float height)
			: this(x, y, width, height, 0.0f, 1.0f)
		{ }

		public Viewport(float x, float y, float width, float height, float minDepth, float maxDepth)
		{
			this.X = x;
			this.Y = y;
			this.Width = width;
			this.Height = height;
			this.MinDepth = minDepth;
			this.MaxDepth = maxDepth;
		}
		#endregion
	}
}
