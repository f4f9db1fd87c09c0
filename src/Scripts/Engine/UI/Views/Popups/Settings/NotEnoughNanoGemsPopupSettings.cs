namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// Tells the player that there are not enough nano gems for the gift card and that quests give more
    /// (<see cref="PopupView"/>, one button that closes it).
    /// </summary>
    public class NotEnoughNanoGemsPopupSettings : IPopupSettings
    {
        public NotEnoughNanoGemsPopupSettings()
        {
            Title = Singleton<LocalizationMLS>.Instance.GetText("NOTENOUGHRES_NOT_ENOUGH_RESOURCES", false);
            Message = Singleton<LocalizationMLS>.Instance.GetText("NOTENOUGHGEMSPOPUP_MSG_COMPLETE_MORE_QUESTS", false);
            ConfirmButtonText = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_OK", false);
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
