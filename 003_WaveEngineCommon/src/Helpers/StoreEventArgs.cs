/*
 * Event arguments for store operations: one reports a purchase of an item by ID with a result
 * flag, the other a request for purchasable items with a failure flag and the item list.
 */
using System;
using System.Collections.Generic;
using WaveEngine.Common.Guide;

namespace WaveEngine.Common.Helpers
{
	public sealed class ItemPurchaseEventArgs : EventArgs
	{
		/// <summary>
		/// Get item's ID
		/// </summary>
		public string ItemID { get; private set; }
		public bool Result { get; private set; }

		#region Constructors

		public ItemPurchaseEventArgs(string id, bool result)
		{
			this.ItemID = id;
			this.Result = result;
		}
		#endregion
	}

    public sealed class ItemRequestEventArgs : EventArgs
	{
		public bool Failed { get; private set; }
        public List<PurchasableItem> PurchasableItems { get; private set; }

		#region Constructors

		public ItemRequestEventArgs(bool failed, List<PurchasableItem> items)
		{
			this.Failed = failed;
			this.PurchasableItems = items;
		}
		#endregion
	}
}
