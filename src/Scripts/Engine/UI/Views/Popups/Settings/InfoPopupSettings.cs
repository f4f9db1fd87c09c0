namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// A message with a title and a picture (<see cref="InfoPopup"/>): <see cref="SpritePath"/> is the picture's
    /// path under Resources. The popup has one button that closes it.
    /// </summary>
    public class InfoPopupSettings : IPopupSettings
    {
        public Type PopupType
        {
            get { return typeof(InfoPopup); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        /// <summary>The path of the popup's picture under Resources.</summary>
        public string SpritePath { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
