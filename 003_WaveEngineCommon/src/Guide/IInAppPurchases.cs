using System;
using System.Collections.Generic;
using WaveEngine.Common.Helpers;

namespace WaveEngine.Common.Guide
{
	/// <summary>
	/// In-app purchases store; results arrive through the two events.
	/// </summary>
	public interface IInAppPurchases
	{
		/// <summary>
		/// Raised when the items data request ends.
		/// </summary>
		event EventHandler<ItemRequestEventArgs> ItemRequestCompleted;

		/// <summary>
		/// Raised when a purchase ends.
		/// </summary>
		event EventHandler<ItemPurchaseEventArgs> ItemPurchaseCompleted;

		/// <summary>
		/// Gets the IDs of the items that can be bought.
		/// </summary>
		List<string> PurchasableIDs { get; }

		/// <summary>
		/// Connects to the store.
		/// </summary>
		void InitializeStore(bool debugMode);

		/// <summary>
		/// Adds IDs of items that can be bought.
		/// </summary>
		void AddPurchasableIDs(List<string> ids);

		/// <summary>
		/// Requests the data of the purchasable items.
		/// </summary>
		void RequestItemsData();

		/// <summary>
		/// Buys the item.
		/// </summary>
		void ProcessPurchase(string id);
	}
}
