namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Keyboard snapshot: one button state per key the game reads.
	/// </summary>
	public struct KeyboardState : IController
	{
		public ButtonState C;
		public ButtonState G;
		public ButtonState L;
		public ButtonState M;
		public ButtonState S;
		public ButtonState Left;
		public ButtonState Right;

		/// <summary>
		/// Gets or sets a value indicating if the state is connected.
		/// </summary>
		public bool IsConnected { get; set; }
	}
}
