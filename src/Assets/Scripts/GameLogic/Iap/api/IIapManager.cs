/*
 * Contract for in-app purchases. Callers set up the communicator, connect with a public key, load
 * products, and then buy and consume them. Results come back through optional callbacks, and
 * billing support is exposed both as a flag and as a signal.
 */
namespace AllaVex.GameLogic.Iap.api
{
    using System.Collections;
    using System.Collections.Generic;
    using Prime31;
    using System;
    using strange.extensions.signal.impl;

    public enum BillingError
    {
        /// <summary>
        /// Only None is given a value. The other members count up from it, so UndefinedBillingError
        /// is 5.
        /// </summary>
        None                  = 0,
        NotConsumedByLostFocus,
        ConsumedAfterLostFocus,
        BillingCanceled,
        ItemAlreadyOwned,
        UndefinedBillingError,
    }

    public interface IIapManager
    {
        bool IsBillingSupported { get; }

        Signal<bool> BillingSupportedSignal { get; }

        void InitCommunicator(Hashtable args);

        void Connect(string publicKey);

        void LoadProductList(List<string> productsIdList, Action<List<IAPProduct>> callback = null);

        void BuyItem(string id, Action<BillingError, string, string, KeyValuePair<string, string>> callback = null);

        void ConsumeProduct(string id, Action<bool, string> callback = null);

        void ConsumeNotConsumedItems();

        List<IAPProduct> Products { get; }

        List<PurchaseItem> NotConsumedItems { get; }
    }
}
