namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Mouse snapshot: position in pixels and the left button.
	/// </summary>
	public struct MouseState : IController
	{
		public int X;
		public int Y;
		public ButtonState LeftButton;

		/// <summary>
		/// Gets or sets a value indicating if the state is connected.
		/// </summary>
		public bool IsConnected { get; set; }
	}
}
