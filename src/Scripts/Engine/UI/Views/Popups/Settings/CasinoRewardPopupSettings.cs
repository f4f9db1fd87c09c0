namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;
    using AllaVex.GameLogic.Casino.Model;

    /// <summary>
    /// The prize the casino wheel stopped on (<see cref="CasinoRewardPopupView"/>): its icon and count;
    /// the player claims it with the popup's button.
    /// </summary>
    public class CasinoRewardPopupSettings : IPopupSettings
    {
        public CasinoRewardPopupSettings(CasinoAward award)
        {
            Award = award;
        }

        /// <summary>The prize won.</summary>
        public CasinoAward Award { get; private set; }

        public Type PopupType
        {
            get { return typeof(CasinoRewardPopupView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
