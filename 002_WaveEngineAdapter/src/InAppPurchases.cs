/*
 * Implements the in-app purchase interface with no store behind it. CanPurchase is always false,
 * and every store method does nothing. The two completion events are never raised here, so
 * handlers attached to them never run.
 */
using System;
using System.Collections.Generic;
using WaveEngine.Common.Helpers;

namespace WaveEngine.Adapter
{
    public class InAppPurchases : WaveEngine.Common.Guide.IInAppPurchases
    {
        public event EventHandler<ItemRequestEventArgs> ItemRequestCompleted;

        public event EventHandler<ItemPurchaseEventArgs> ItemPurchaseCompleted;

        public List<string> PurchasableIDs
        {
            get
            {
                // Returns null rather than an empty list, so callers must check for null before
                // they iterate.
                return null;
            }
        }

        public bool CanPurchase
        {
            get
            {
                return false;
            }
        }

        public void InitializeStore(bool debugMode)
        {
        }

        public void AddPurchasableIDs(List<string> ids)
        {
        }

        public void RequestItemsData()
        {
        }

        public void ProcessPurchase(string id)
        {
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
