namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// Tells the player that the store's billing (Google Play or Game Center, <paramref name="billingServiceStore"/>)
    /// is not available on the red popup (<see cref="PopupView"/>); <see cref="PopupResult.Ok"/> means the player wants
    /// to sign in to the store and connect again, and the bank tries.
    /// </summary>
    public class BillingNotSupportedPopupSettings : IPopupSettings
    {
        public BillingNotSupportedPopupSettings(string billingServiceStore)
        {
            BillingServiceStore = billingServiceStore;
            Title = Singleton<LocalizationMLS>.Instance.GetText("BILLINGERRORPOPUP_LABEL_BILLING_NOTSUPPORTED", false);
            Message = string.Format(Singleton<LocalizationMLS>.Instance.GetText("BILLINGERRORPOPUP_MSG_BILLING_NOTSUPPORTED", false),
                billingServiceStore);
            ConfirmButtonText = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_OK", false);
            CancelButtonText = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_CANCEL", false);
            IsErrorMessage = true;
        }

        /// <summary>The store whose billing is missing.</summary>
        public string BillingServiceStore { get; private set; }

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
