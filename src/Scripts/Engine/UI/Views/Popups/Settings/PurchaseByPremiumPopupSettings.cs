namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;
    using strange.extensions.signal.impl;

    /// <summary>
    /// Asks the player to confirm a purchase paid with premium currency (<see cref="BuyPopupView"/>):
    /// the price, and optionally a signal that the caller dispatches when the purchase is no longer actual
    /// (e.g. the construction finished meanwhile), which closes the popup with <see cref="PopupResult.Cancel"/>.
    /// </summary>
    public class PurchaseByPremiumPopupSettings : IPopupSettings
    {
        public PurchaseByPremiumPopupSettings(int price, Signal onOperationNotActualSignal = null)
        {
            Price = price;
            OnOperationNotActualSignal = onOperationNotActualSignal;
            Title = Singleton<LocalizationMLS>.Instance.GetText("BUYPOPUP_LABEL_CONFIRM", false);
        }

        /// <summary>The price in premium currency.</summary>
        public int Price { get; set; }

        /// <summary>Dispatched by the caller when the purchase is no longer actual; may be null.</summary>
        public Signal OnOperationNotActualSignal { get; set; }

        public Type PopupType
        {
            get { return typeof(BuyPopupView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
