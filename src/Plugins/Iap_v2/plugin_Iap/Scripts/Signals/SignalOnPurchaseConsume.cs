/*
 * Signal carrying a success flag and product id for a consume.
 */
using Prime31;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.Iap.api {
    public class SignalOnPurchaseConsume : Signal<bool, string> {
    }
}
