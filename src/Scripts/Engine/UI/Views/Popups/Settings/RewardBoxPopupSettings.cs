namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;
    using System.Collections.Generic;
    using AllaVex.GameLogic.Quests;

    /// <summary>
    /// The box of rewards of a finished quest (<see cref="RewardBoxPopupView"/>): each reward with its icon and count;
    /// <see cref="PopupResult.Ok"/> means the player claimed them, and the caller collects the quest's award.
    /// </summary>
    public class RewardBoxPopupSettings : IPopupSettings
    {
        public RewardBoxPopupSettings(List<IAwardAction> rewards)
        {
            Rewards = rewards ?? new List<IAwardAction>();
        }

        /// <summary>The rewards shown in the box.</summary>
        public List<IAwardAction> Rewards { get; private set; }

        public Type PopupType
        {
            get { return typeof(RewardBoxPopupView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
