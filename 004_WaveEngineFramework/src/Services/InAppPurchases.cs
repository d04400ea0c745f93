namespace WaveEngine.Framework.Services
{
    using System;
    using System.Collections.Generic;
    using Common;
    using Common.Helpers;

    /// <summary>
    /// Class that aggregates the logic of managing IAPs in the app.
    /// </summary>
    public class InAppPurchases : Service
    {
        private readonly IAdapter adapter;

        /// <summary>
        /// This event is raised when the list of purchasable items request is completed.
        /// </summary>
        public event EventHandler<ItemRequestEventArgs> ItemRequestCompleted;

        /// <summary>
        /// This event is raised when a purchase of a item has completed.
        /// </summary>
        public event EventHandler<ItemPurchaseEventArgs> ItemPurchaseCompleted;

        // This flag indicates whether the store is running in debug mode or not. In debug mode, items
        // are not really charged for, so the application can run locally and test all the functionality.
        private bool debugMode = false;

        /// <summary>
        /// Indicates whether the user can purchase items or not.
        /// It depends on the app running mode and the OS version.
        /// </summary>
        public bool CanPurchase
        {
            get
            {
                // Always false in this implementation, whatever the adapter or debug mode.
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the purchasable IDs.
        /// </summary>
        /// <value>
        /// The purchasable IDs.
        /// </value>
        public List<string> PurchasableIDs
        {
            get
            {
                // Both accessors go to the adapter. The setter adds IDs rather than replacing the
                // list, so reading the property back may return more than was assigned.
                return this.adapter.InAppPurchases.PurchasableIDs;
            }

            set
            {
                this.adapter.InAppPurchases.AddPurchasableIDs(value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InAppPurchases" /> class.
        /// </summary>
        /// <param name="adapter">Adapter for platform specific IAP.</param>
        /// <param name="debug">debug flag.</param>
        public InAppPurchases(IAdapter adapter, bool debug)
        {
            // The adapter is not checked for null. A null adapter fails only when Initialize or
            // another member uses it.
            this.adapter = adapter;
            this.debugMode = debug;
        }

        /// <summary>
        /// Initializes the specified purchase.
        /// </summary>
        protected override void Initialize()
        {
            // The handlers are attached before InitializeStore, so events raised while the store
            // starts up are not lost.
            this.adapter.InAppPurchases.ItemRequestCompleted += new System.EventHandler<ItemRequestEventArgs>(this.InAppPurchases_ItemRequestCompleted);
            this.adapter.InAppPurchases.ItemPurchaseCompleted += new System.EventHandler<ItemPurchaseEventArgs>(this.InAppPurchases_ItemPurchaseCompleted);
            
            this.adapter.InAppPurchases.InitializeStore(this.debugMode);
        }

        /// <summary>
        /// Requests the items data.
        /// </summary>
        public void RequestItemsData()
        {
            this.adapter.InAppPurchases.RequestItemsData();
        }

        /// <summary>
        /// Purchases the item.
        /// </summary>
        /// <param name="itemID">The item ID.</param>
        public void PurchaseItem(string itemID)
        {
            this.adapter.InAppPurchases.ProcessPurchase(itemID);
        }

        private void InAppPurchases_ItemRequestCompleted(object sender, ItemRequestEventArgs e)
        {
            if (this.ItemRequestCompleted != null)
            {
                // The event is re-raised with a null sender. Subscribers cannot use the sender to
                // find this service.
                this.ItemRequestCompleted(null, e);
            }
        }

        private void InAppPurchases_ItemPurchaseCompleted(object sender, ItemPurchaseEventArgs e)
        {
            if (this.ItemPurchaseCompleted != null)
            {
                this.ItemPurchaseCompleted(null, e);
            }
        }
    }
}
