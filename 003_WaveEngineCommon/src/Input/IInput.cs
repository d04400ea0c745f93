namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Gives state snapshots of every input device.
	/// </summary>
	public interface IInput
	{
		/// <summary>
		/// Gets the keyboard state.
		/// </summary>
		KeyboardState KeyboardGetState();

		/// <summary>
		/// Gets the mouse state.
		/// </summary>
		MouseState MouseGetState();

		/// <summary>
		/// Gets the state of the player's gamepad.
		/// </summary>
		GamePadState GamePadGetState(PlayerIndex playerIndex);

		/// <summary>
		/// Gets the touch panel state.
		/// </summary>
		TouchPanelState TouchPanelGetState();

		/// <summary>
		/// Gets the accelerometer state.
		/// </summary>
		AccelerometerState AccelerometerGetState();

		/// <summary>
		/// Gets the compass state.
		/// </summary>
		CompassState CompassGetState();

		/// <summary>
		/// Gets the display orientation state.
		/// </summary>
		DisplayOrientationState DisplayOrientationGetState();
	}
}
