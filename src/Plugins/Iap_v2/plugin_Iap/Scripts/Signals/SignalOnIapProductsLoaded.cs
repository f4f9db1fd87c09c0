/*
 * Signal carrying the list of store products after they load.
 */
using System.Collections.Generic;
using Prime31;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.Iap.api {
    public class SignalOnIapProductsLoaded : Signal<List<IAPProduct>> {
    }
}
