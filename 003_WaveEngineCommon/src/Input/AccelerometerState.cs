using WaveEngine.Common.Math;

namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Accelerometer snapshot holding both raw and smoothed readings.
	/// </summary>
	public struct AccelerometerState : IController
	{
		public Vector3 RawAcceleration;
		public Vector3 SmoothAcceleration;

		/// <summary>
		/// Gets or sets a value indicating whether the accelerometer is available.
		/// </summary>
		public bool IsConnected { get; set; }
	}
}
