namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// Asks the player to rate the game in the store (<see cref="RateUsPopupView"/>, whose texts are its own).
    /// <see cref="PopupResult.Ok"/> means the player chose to rate it; "later" answers Cancel.
    /// </summary>
    public class RateUsPopupSettings : IPopupSettings
    {
        public Type PopupType
        {
            get { return typeof(RateUsPopupView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
