using WaveEngine.Common.Math;

namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Gamepad sticks, each axis from -1 to 1.
	/// </summary>
	public struct GamePadThumbSticks
	{
		public Vector2 Left;
		public Vector2 Right;
	}
}
