using System;

namespace WaveEngine.Common.Helpers
{
	/// <summary>
	/// Event arguments carrying one int.
	/// </summary>
	public sealed class IntEventArgs : EventArgs
	{
		/// <summary>
		/// Get an int value associated
		/// </summary>
		public int Value { get; private set; }

		#region Constructors

		public IntEventArgs(int value)
		{
			this.Value = value;
		}
		#endregion
	}
}
