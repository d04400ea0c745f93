namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Gamepad snapshot with the d-pad, sticks, buttons and triggers.
	/// </summary>
	public struct GamePadState : IController
	{
		/// <summary>
		/// The State of DPad.
		/// </summary>
		public GamePadDPad DPad;

		/// <summary>
		/// The State of ThumbSticks.
		/// </summary>
		public GamePadThumbSticks ThumbSticks;

		/// <summary>
		/// The State of Buttons.
		/// </summary>
		public GamePadButtons Buttons;

		/// <summary>
		/// The State of Triggers.
		/// </summary>
		public GamePadTriggers Triggers;

		/// <summary>
		/// Gets or sets a value indicating if the state is connected.
		/// </summary>
		public bool IsConnected { get; set; }
	}
}
