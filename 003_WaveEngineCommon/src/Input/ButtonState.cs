namespace WaveEngine.Common.Input
{
	/// <summary>
	/// State of a button or key; Release is Released under another name.
	/// </summary>
	public enum ButtonState
	{
		Released = 0,
		Release = Released,
		Pressed = 1
	}
}
