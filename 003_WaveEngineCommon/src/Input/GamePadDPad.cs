namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Gamepad directional pad.
	/// </summary>
	public struct GamePadDPad
	{
		public ButtonState Up;
		public ButtonState Down;
		public ButtonState Left;
		public ButtonState Right;
	}
}
