/*
 * Plain data for one purchase: product id, receipt and signature strings.
 */
using UnityEngine;

namespace AllaVex.GameLogic.Iap.api {
    public class PurchaseItem {
        public string ProductId;
        public string Receipt;

        public string Signature;
        public string SignatureOriginalJson;
    }
}
