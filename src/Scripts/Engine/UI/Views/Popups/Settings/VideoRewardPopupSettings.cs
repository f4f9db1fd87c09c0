namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;
    using AllaVex.GameLogic.Quests;

    /// <summary>
    /// The reward for a watched video (<see cref="VideoRewardPopupView"/>): a product or premium currency;
    /// the player takes it with the popup's button.
    /// </summary>
    public class VideoRewardPopupSettings : IPopupSettings
    {
        public VideoRewardPopupSettings(IAwardAction award)
        {
            Award = award;
        }

        /// <summary>The reward given for the video.</summary>
        public IAwardAction Award { get; private set; }

        public Type PopupType
        {
            get { return typeof(VideoRewardPopupView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
