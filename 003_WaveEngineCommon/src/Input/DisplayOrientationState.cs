namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Display orientation snapshot.
	/// </summary>
	public struct DisplayOrientationState : IController
	{
		/// <summary>
		/// Gets or sets a value indicating the current device display orientation.
		/// </summary>
		public DisplayOrientation Orientation { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether is a valid state.
		/// </summary>
		public bool IsConnected { get; set; }
	}
}
