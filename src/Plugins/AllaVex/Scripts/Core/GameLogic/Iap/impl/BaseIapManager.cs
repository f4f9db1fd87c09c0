using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AllaVex.GameLogic.Iap.api;
using Prime31;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.Iap.impl {
    /// <summary>
    /// What every store's IAP manager shares: the store's products, the purchases it has not consumed yet, and whether
    /// billing is supported. Billing counts as supported only once a store has connected and said so
    /// (<see cref="SetBillingSupported"/>); until then BillingsItemsData loads no product list, every billing item stays
    /// inactive and nothing can be bought. The store calls themselves are each manager's own.
    /// </summary>
    public abstract class BaseIapManager : IIapManager {
        private readonly Signal<bool> _billingSupportedSignal = new Signal<bool>();

        public bool IsBillingSupported { get; private set; }

        public Signal<bool> BillingSupportedSignal {
            get { return _billingSupportedSignal; }
        }

        public List<IAPProduct> Products { get; protected set; }

        public abstract List<PurchaseItem> NotConsumedItems { get; protected set; }

        public abstract void InitCommunicator(Hashtable args);

        public abstract void Connect(string publicKey);

        public abstract void LoadProductList(List<string> productsIdList, Action<List<IAPProduct>> callback = null);

        public abstract void BuyItem(string id, Action<BillingError, string, string, KeyValuePair<string, string>> callback = null);

        public abstract void ConsumeProduct(string id, Action<bool, string> callback = null);

        /// <summary>Consumes the purchases the store still holds (bought but not consumed, e.g. the app lost focus).</summary>
        public virtual void ConsumeNotConsumedItems() {
            if (NotConsumedItems == null || NotConsumedItems.Count == 0) {
                return;
            }

            foreach (PurchaseItem item in NotConsumedItems.ToList()) {
                ConsumeProduct(item.ProductId, (consumed, productId) => {
                    if (consumed) {
                        NotConsumedItems.RemoveAll(notConsumed => notConsumed.ProductId == productId);
                    }
                });
            }
        }

        /// <summary>The store's answer to Connect: records it and tells the listeners of BillingSupportedSignal.</summary>
        protected void SetBillingSupported(bool isSupported) {
            IsBillingSupported = isSupported;
            _billingSupportedSignal.Dispatch(isSupported);
        }
    }
}
