namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Gamepad face, shoulder and stick buttons.
	/// </summary>
	public struct GamePadButtons
	{
		public ButtonState A;
		public ButtonState B;
		public ButtonState X;
		public ButtonState Y;
		public ButtonState Back;
		public ButtonState LeftShoulder;
		public ButtonState RightShoulder;
		public ButtonState LeftStick;
		public ButtonState RightStick;
	}
}
