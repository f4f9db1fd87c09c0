namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// A notification shown in the common popup (<see cref="PopupView"/>): a title and a message with an "OK" and a
    /// "cancel" button; the kinds of notifications derive from it and fill the texts.
    /// </summary>
    public class NotificationPopupSettings : IPopupSettings
    {
        public NotificationPopupSettings()
        {
            ConfirmButtonText = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_OK", false);
            CancelButtonText = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_CANCEL", false);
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
