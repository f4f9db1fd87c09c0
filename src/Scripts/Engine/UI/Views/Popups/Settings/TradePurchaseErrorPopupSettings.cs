namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// Tells the player that the lot they tried to buy in the trade shop is no longer there (another player bought it
    /// first); the red popup (<see cref="PopupView"/>) has one button that closes it.
    /// </summary>
    public class TradePurchaseErrorPopupSettings : IPopupSettings
    {
        public TradePurchaseErrorPopupSettings()
        {
            Title = Singleton<LocalizationMLS>.Instance.GetText("BUYERRORPOPUP_LABEL_SHOPPING_SYSTEM", false);
            Message = Singleton<LocalizationMLS>.Instance.GetText("BUYERRORPOPUP_MSG_PRODUCT_UNAVAILABLE", false);
            ConfirmButtonText = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_OK", false);
            IsErrorMessage = true;
        }

        public Type PopupType
        {
            get { return typeof(PopupView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
