namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// Asks whether to leave the game (<see cref="GameExitPopupView"/>, opened by the back button);
    /// the popup's texts are its own. <see cref="PopupResult.Ok"/> means the player leaves.
    /// </summary>
    public class ExitGamePopupSettings : IPopupSettings
    {
        public Type PopupType
        {
            get { return typeof(GameExitPopupView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
