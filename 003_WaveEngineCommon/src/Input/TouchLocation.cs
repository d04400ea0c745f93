using WaveEngine.Common.Math;

namespace WaveEngine.Common.Input
{
	/// <summary>
	/// One touch: its id, kept while the finger stays down, and its position.
	/// </summary>
	public struct TouchLocation
	{
		public int Id;
		public Vector2 Position;
	}
}
