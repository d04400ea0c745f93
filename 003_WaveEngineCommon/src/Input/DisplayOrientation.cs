namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Orientation of the display.
	/// </summary>
	public enum DisplayOrientation
	{
		Portrait,
		Landscape
	}
}
