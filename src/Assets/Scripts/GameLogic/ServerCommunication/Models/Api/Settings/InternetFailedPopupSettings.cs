namespace AllaVex.GameLogic.ServerCommunication.Models.Api.Settings
{
    using System;
    using Assets.Scripts.Engine.UI.Views.Popups;
    using Assets.Scripts.Engine.UI.Views.Popups.Settings;

    /// <summary>
    /// Tells the player that the game server can't be reached (no internet, or the request timed out); its button
    /// reloads the game (ServerCommunicator.OnRequestError).
    /// </summary>
    public class InternetFailedPopupSettings : IPopupSettings
    {
        public InternetFailedPopupSettings()
        {
            Title = Singleton<LocalizationMLS>.Instance.GetText("NOCONNECTIONPOPUP_LABEL_NO_CONNECTION", false);
            Message = Singleton<LocalizationMLS>.Instance.GetText("NOCONNECTIONPOPUP_MSG_NO_CONNECTION", false);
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
