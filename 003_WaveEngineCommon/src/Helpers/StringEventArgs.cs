using System;

namespace WaveEngine.Common.Helpers
{
	/// <summary>
	/// Event arguments carrying one string.
	/// </summary>
	public sealed class StringEventArgs : EventArgs
	{
		/// <summary>
		/// Get a string value associated
		/// </summary>
		public string Value { get; private set; }

		#region Constructors

		public StringEventArgs(string value)
		{
			this.Value = value;
		}
		#endregion
	}
}
