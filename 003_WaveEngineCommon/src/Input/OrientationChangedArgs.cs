using System;

namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Arguments of the orientation changed event.
	/// </summary>
	public class OrientationChangedArgs : EventArgs
	{
	}
}
