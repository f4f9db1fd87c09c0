/*
 * Implements the IAP manager with no store behind it. Buying and consuming succeed at once: each
 * calls the optional callback and then dispatches the matching success signal. Init, connect and
 * product loading do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AllaVex.GameLogic.Iap.api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using Prime31;
using UnityEngine;

namespace AllaVex.GameLogic.Iap.impl {
    public class EditorIapManager : BaseIapManager {
        public EditorIapManager() {
            // Both lists start empty, so readers get empty collections rather than null.
            NotConsumedItems = new List<PurchaseItem>();
            Products = new List<IAPProduct>();
        }

        [Inject]
        public SignalOnPurchaseIap jSignalOnPurchaseIap { get; set; }

        [Inject]
        public SignalOnIapProductsLoaded jSignalOnIapProductsLoaded { get; set; }

        [Inject]
        public SignalOnPurchaseConsume jSignalOnPurchaseConsume { get; set; }

        public override void InitCommunicator(Hashtable args) {
        }

        /// <summary>
        /// Neither calls the callback nor dispatches the products-loaded signal, so the product
        /// list stays empty.
        /// </summary>
        public override void LoadProductList(List<string> productsIdList, Action<List<IAPProduct>> callback = null) {
        }

        public override void BuyItem(string id, Action<BillingError, string, string, KeyValuePair<string, string>> callback = null) {
            if (callback != null) {
                // Reports success with an empty receipt string and a default key/value pair.
                callback(BillingError.None, id, string.Empty, new KeyValuePair<string, string>());
            }

            jSignalOnPurchaseIap.Dispatch(true, id, string.Empty);
        }

        public override void ConsumeProduct(string id, Action<bool, string> callback = null) {
            if (callback != null) {
                // Always reports a successful consume for the given id.
                callback(true, id);
            }

            jSignalOnPurchaseConsume.Dispatch(true, id);
        }

        public override void Connect(string publicKey) {
        }

        public override List<PurchaseItem> NotConsumedItems { get; protected set; }
    }
}
