namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// A question to confirm (<see cref="ConfirmPopupView"/>): the caller sets the title and the message;
    /// the buttons read "yes" and "no" unless the caller sets them. <see cref="PopupResult.Ok"/> means confirmed.
    /// </summary>
    public class ConfirmPopupSettings : IPopupSettings
    {
        public ConfirmPopupSettings()
        {
            ConfirmButtonText = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_YES", false);
            CancelButtonText = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_NO", false);
        }

        public Type PopupType
        {
            get { return typeof(ConfirmPopupView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
