using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.UI.Views.Bank
{
    /// <summary>The player pressed "collect" on a gift card of the nano gems panel.</summary>
    public class SignalOnPurchaseGiftCardClick : Signal<GiftCardItemView>
    {
    }
}
