/*
 * Event arguments carrying the new compass state that a change notification reports.
 */
using System;

namespace WaveEngine.Common.Input
{
	public class CompassChangedArgs : EventArgs
	{
		public CompassState NewCompassState { get; private set; }

		#region Constructors

		public CompassChangedArgs(CompassState compassState)
		{
			this.NewCompassState = compassState;
		}
		#endregion
    }
}
