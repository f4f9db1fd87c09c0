namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

    /// <summary>
    /// Offers to unlock a locked area of the map for its <see cref="Price"/> (<see cref="UnlockAreaPopupView"/>: the
    /// products and coins it costs, with what the player has). <see cref="PopupResult.Ok"/> means the player pays.
    /// </summary>
    public class UnlockAreaPopupSettings : IPopupSettings
    {
        public UnlockAreaPopupSettings(Price price)
        {
            Price = price;
        }

        /// <summary>What the area costs.</summary>
        public Price Price { get; set; }

        public Type PopupType
        {
            get { return typeof(UnlockAreaPopupView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
