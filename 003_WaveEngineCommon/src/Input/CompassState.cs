using System;

using WaveEngine.Common.Math;

namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Compass snapshot; IsSupported and IsConnected are set independently.
	/// </summary>
	public struct CompassState : IController
	{
		public double MagneticHeading;
		public double GeographicHeading;

		public DateTimeOffset TimeStamp;
		public bool IsSupported;

		/// <summary>
		/// Gets or sets a value indicating whether the Compass is available
		/// </summary>
		public bool IsConnected { get; set; }
	}
}
