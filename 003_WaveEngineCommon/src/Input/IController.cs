namespace WaveEngine.Common.Input
{
	/// <summary>
	/// State snapshot of an input device.
	/// </summary>
	public interface IController
	{
		/// <summary>
		/// Gets or sets a value indicating if the device is connected.
		/// </summary>
		bool IsConnected { get; set; }
	}
}
