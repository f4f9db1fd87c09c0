namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

    /// <summary>
    /// Tells the player that he lacks products (or currency) for a price (the not-enough-resources panel):
    /// the panel lists what is missing of <see cref="Price"/> and offers to buy it for premium currency;
    /// <see cref="PopupResult.Ok"/> means the missing part was bought and the caller can go on.
    /// </summary>
    public class NotEnoughResourcesPopupSettings : IPopupSettings
    {
        public NotEnoughResourcesPopupSettings(Price price)
        {
            Price = price;
            Title = Singleton<LocalizationMLS>.Instance.GetText("NOTENOUGHRES_NOT_ENOUGH_RESOURCES", false);
        }

        /// <summary>The whole price the player can't pay.</summary>
        public Price Price { get; set; }

        public Type PopupType
        {
            get { return typeof(AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel.NotEnoughtResourcesPanel); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
