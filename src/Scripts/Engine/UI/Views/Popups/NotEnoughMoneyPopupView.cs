/*
 * Tells the player which currency is short and by how much, and can send them to the bank.
 * Initialize sets the icon and amount, remembers the price type and reports the show to analytics.
 * The Get More button reports a click and closes as Ok. Only after the hide effect finishes does
 * an Ok result close all panels and open the bank on the matching tab.
 */
namespace Assets.Scripts.Engine.UI.Views.Popups
{
    using Scripts.Engine.Analytics;
    using Scripts.Engine.Analytics.Model;
    using Scripts.Engine.UI.Views.Bank;
    using Scripts.Engine.UI.Views.Popups.Settings;
    using AllaVex.Engine.UI;
    using AllaVex.Engine.UI.UIAnimations;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Popup view that shoud be shown opn lack of resources 
    /// Player could navigate to Bank menu by clicking "Get More button"
    /// </summary>
    public class NotEnoughMoneyPopupView: BasePopupView
    {
        [SerializeField]
        private Sprite _softCurrencySprite;

        [SerializeField]
        private Sprite _hardCurrencySprite;

        [SerializeField]
        private Image _resourceImage;

        [SerializeField]
        private TextMeshProUGUI _resourceAmount;

        /// <summary>
        /// Kept from Initialize for the click analytics name and the bank tab choice.
        /// </summary>
        private PriceType _currentPriceType;

        /// <summary>
        /// Gets or sets the signal to analytics module.
        /// </summary>
        /// <value>
        /// The j signal on UI action.
        /// </value>
        [Inject]
        public SignalOnUIAction jSignalOnUIAction { get; set; }

        [Inject]
        public IUIManager jUiManager { get; set; }

        [Inject]
        public global::AllaVex.GameLogic.PlayerProfile.Models.Api.SignalShowBankPanel jSignaSignalShowBankPanel { get; set; }

        public override void Initialize(IPopupSettings settings)
        {
            var prop = (NotEnoughMoneyPopupSettings)settings;
            this._currentPriceType = prop.PriceType;

            // Only OnlySoft gets the soft sprite; every other price type shows the hard currency
            // sprite.
            this._resourceImage.sprite = prop.PriceType == PriceType.OnlySoft ? this._softCurrencySprite : this._hardCurrencySprite;
            this._resourceAmount.text = prop.Amount.ToString();

            //Analytics
            this.jSignalOnUIAction.Dispatch(new UiIteractionInfo(
                UiActionType.Show,
                prop.PriceType != PriceType.OnlySoft ? "NoEnoughtHard" : "NoEnoughtSoft",
                UiElementType.Popup));
        }

        /// <summary>
        /// Raises the get more button click event.
        /// </summary>
        public void OnGetMoreButtonClick()
        {
            // The event name is Buy plus the enum name, for example BuyOnlySoft for a soft
            // shortage.
            this.jSignalOnUIAction.Dispatch(new UiIteractionInfo(
                UiActionType.Click,
                "Buy" + this._currentPriceType,
                UiElementType.Button));

            this.OnOkButtonClick();
        }


        protected override void HideEffectEnded(ISpecialEffect specialEffect)
        {
            base.HideEffectEnded(specialEffect);

            // A Cancel result only closes the popup. Only OnlyHard opens the Hard tab; any other
            // price type, OnlySoft included, opens the Soft tab.
            if (this.CurrentPopupResult == PopupResult.Ok)
            {
                this.jUiManager.HideAllPanelsWithoutAnimation();
                this.jSignaSignalShowBankPanel.Dispatch(this._currentPriceType == PriceType.OnlyHard
                    ? StartTabType.Hard
                    : StartTabType.Soft);
            }
        }
    }
}
