using System.Collections.Generic;

namespace WaveEngine.Common.Input
{
	/// <summary>
	/// Touch panel snapshot, enumerable over its touches; a default state has none.
	/// </summary>
	public struct TouchPanelState : IController
	{
		private List<TouchLocation> touches;

		/// <summary>
		/// Gets or sets a value indicating if the state is connected.
		/// </summary>
		public bool IsConnected { get; set; }

		/// <summary>
		/// Gets the number of touches.
		/// </summary>
		public int Count
		{
			get
			{
				return this.touches == null ? 0 : this.touches.Count;
			}
		}

		/// <summary>
		/// Tells whether a touch with the id is down.
		/// </summary>
		public bool Contains(int touchId)
		{
			return this.touches != null && this.touches.Exists(t => t.Id == touchId);
		}

		/// <summary>
		/// Enumerates the touches.
		/// </summary>
		public IEnumerator<TouchLocation> GetEnumerator()
		{
			if (this.touches != null)
			{
				foreach (var touch in this.touches)
				{
					yield return touch;
				}
			}
		}
	}
}
