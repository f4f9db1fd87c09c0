namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// An error with its title and text on the red popup (<see cref="PopupView"/>), with one button that closes it.
    /// </summary>
    public class ErrorMessagePopupSettings : IPopupSettings
    {
        public ErrorMessagePopupSettings(string title, string message)
        {
            Title = title;
            Message = message;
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
