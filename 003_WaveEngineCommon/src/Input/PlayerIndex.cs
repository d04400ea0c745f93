namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Which player's gamepad.
	/// </summary>
	public enum PlayerIndex
	{
		One,
		Two,
		Three,
		Four
	}
}
