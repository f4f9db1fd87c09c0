namespace AllaVex.GameLogic.ServerCommunication.Models.Api.Settings
{
    using System;
    using Assets.Scripts.Engine.UI.Views.Popups;
    using Assets.Scripts.Engine.UI.Views.Popups.Settings;

    /// <summary>
    /// Tells the player that the account is played on another device (the server refused the access token: 401);
    /// its button reloads the game (ServerCommunicator.OnRequestError).
    /// </summary>
    public class DualConnectionPopupSettings : IPopupSettings
    {
        public DualConnectionPopupSettings()
        {
            Title = Singleton<LocalizationMLS>.Instance.GetText("DUALCONNPOPUP_LABEL_DUAL_CONNECTION", false);
            Message = Singleton<LocalizationMLS>.Instance.GetText("DUALCONNPOPUP_MSG_DUAL_CONNECTION", false);
            ConfirmButtonText = Singleton<LocalizationMLS>.Instance.GetText("DUALCONNPOPUP_BTN_RELOAD_GAME", false);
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
