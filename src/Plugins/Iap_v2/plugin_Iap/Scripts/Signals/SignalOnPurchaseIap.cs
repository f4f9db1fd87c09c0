/*
 * Signal carrying a success flag, product id and a further string for a purchase.
 */
using Prime31;
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.GameLogic.Iap.api {
    public class SignalOnPurchaseIap : Signal<bool, string, string> {
        public SignalOnPurchaseIap() {
        }
    }
}
