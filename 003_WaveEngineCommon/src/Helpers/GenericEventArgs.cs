using System;

namespace WaveEngine.Common.Helpers
{
	/// <summary>
	/// Event arguments carrying a value of any type.
	/// </summary>
	public sealed class GenericEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Get a value associated
		/// </summary>
		public T Value { get; private set; }

		#region Constructors

		public GenericEventArgs(T value)
		{
			this.Value = value;
		}
		#endregion
	}
}
