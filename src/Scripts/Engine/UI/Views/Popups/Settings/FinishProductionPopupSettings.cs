namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// Offers to finish a production at once (<see cref="FinishProductionPopup"/>): the price in premium currency.
    /// </summary>
    public class FinishProductionPopupSettings : IPopupSettings
    {
        public FinishProductionPopupSettings(int price)
        {
            Price = price;
        }

        /// <summary>The price in premium currency.</summary>
        public int Price { get; set; }

        public Type PopupType
        {
            get { return typeof(FinishProductionPopup); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
