namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

    /// <summary>
    /// Tells the player that he lacks currency (<see cref="NotEnoughMoneyPopupView"/>): which currency
    /// (<see cref="PriceType.OnlySoft"/> or <see cref="PriceType.OnlyHard"/>) and how much is missing.
    /// <see cref="PopupResult.Ok"/> means the player went to the bank to get more.
    /// </summary>
    public class NotEnoughMoneyPopupSettings : IPopupSettings
    {
        public NotEnoughMoneyPopupSettings(PriceType priceType, int amount)
        {
            PriceType = priceType;
            Amount = amount;
        }

        /// <summary>The currency that is missing.</summary>
        public PriceType PriceType { get; set; }

        /// <summary>How much of it is missing.</summary>
        public int Amount { get; set; }

        public Type PopupType
        {
            get { return typeof(NotEnoughMoneyPopupView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
