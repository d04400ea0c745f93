using System;

namespace WaveEngine.Common.Helpers
{
	/// <summary>
	/// Event arguments carrying one bool.
	/// </summary>
	public sealed class BoolEventArgs : EventArgs
	{
		/// <summary>
		/// Get a value associated
		/// </summary>
		public bool Value { get; private set; }

		#region Constructors

		public BoolEventArgs(bool value)
		{
			this.Value = value;
		}
		#endregion
	}
}
