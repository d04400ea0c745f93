namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Gamepad triggers, each from 0 to 1.
	/// </summary>
	public struct GamePadTriggers
	{
		public float Left;
		public float Right;
	}
}
