/*
 * Shows one casino award and grants it only after the server confirms the claim. Initialize stores
 * the award from CasinoRewardPopupSettings, picks an icon by award type and wires the claim
 * button. Pressing the button sends a claim request, and the success callback then adds the award
 * to the player's resources, starts the fly-to-counter animation and closes the popup through the
 * Ok path. The stored award is the state shared between setup and the success callback.
 */
namespace Assets.Scripts.Engine.UI.Views.Popups
{
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
    using AllaVex.GameLogic.Casino.Model;
    using AllaVex.GameLogic.Common.Controllers.Signals;
    using AllaVex.GameLogic.PlayerProfile.Models.Api;
    using AllaVex.GameLogic.ServerCommunication.Models.Api;
    using Scripts.Engine.UI.Views.Popups.Settings;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Reward view that might be claimed
    /// No ok button, ok = claim
    /// </summary>
    public class CasinoRewardPopupView : BasePopupView
    {
        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Sprite _softCurrencySprite;

        [SerializeField]
        private Sprite _hardCurrencySprite;

        [SerializeField]
        private Sprite _nanoGemsSprite;

        [SerializeField]
        private TextMeshProUGUI _counterText;

        [SerializeField]
        private Button _claimButton;

        /// <summary>
        /// Award from the last Initialize; OnClaimSuccess reads it again, so its type and count
        /// decide what is granted.
        /// </summary>
        private CasinoAward _award;

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public StartUIObjectAnimationSignal jStartUiObjectAnimationSignal { get; set; }

        [Inject]
        public SignalOnNanoGemsDropped jSignalOnNanoGemsDropped { get; set; }

        public Button ClaimButton
        {
            get
            {
                return this._claimButton;
            }
        }

        public override void Initialize(IPopupSettings settings)
        {
            base.Initialize(settings);

            var prop = (CasinoRewardPopupSettings)settings;

            this._award = prop.Award;

            // Product-type awards take their sprite from the product texture container by
            // ProductId, and currency awards use the serialized sprites. Jackpot reuses the nano
            // gems sprite and OneMoreSpin clears the icon. An award type not listed keeps whatever
            // sprite the icon already had.
            switch (this._award.AwardType)
            {
                case CasinoAwardType.SoftCurrency:
                    this._icon.sprite = this._softCurrencySprite;
                    break;
                case CasinoAwardType.HardCurrency:
                    this._icon.sprite = this._hardCurrencySprite;
                    break;
                case CasinoAwardType.NanoGems:
                    this._icon.sprite = this._nanoGemsSprite;
                    break;
                case CasinoAwardType.WarehouseProduct:
                case CasinoAwardType.BlueprintOrPickaxe:
                case CasinoAwardType.ProductFirstLevel:
                case CasinoAwardType.ProductSecondLevel:
                case CasinoAwardType.ProductThirdLevel:
                    this._icon.sprite = this.jProductTextureContainer.GetProductSprite(this._award.ProductId);
                    break;
                case CasinoAwardType.OneMoreSpin:
                    this._icon.sprite = null;
                    break;
                case CasinoAwardType.Jackpot:
                    this._icon.sprite = this._nanoGemsSprite;
                    break;
            }

            // The counter text set here is also passed to the fly animation in OnClaimSuccess, so
            // both show the same count.
            this._counterText.text = this._award.Count.ToString();

            this._claimButton.onClick.AddListener(this.OnClaimButtonClick);
        }

        private void OnClaimButtonClick()
        {
            // Removing the listener before the request means repeated presses while waiting for
            // the server send only one claim; Initialize adds it again for the next award.
            this._claimButton.onClick.RemoveListener(this.OnClaimButtonClick);

            this.jServerCommunicator.ClaimCasinoReward(this.OnClaimSuccess);
        }

        private void OnClaimSuccess()
        {
            // Start point of the fly animation, taken from the icon position through the main
            // camera.
            var uiElementOriginalPosition = Camera.main.ScreenToWorldPoint(this._icon.transform.position);

            switch (this._award.AwardType)
            {
                case CasinoAwardType.SoftCurrency:
                    this.jPlayerProfile.PlayerResources.AddSoftCurrency(this._award.Count);
                    this.jStartUiObjectAnimationSignal.Dispatch(uiElementOriginalPosition, FlyDestinationType.SoftCoins, this._icon.sprite, this._counterText.text);
                    break;
                case CasinoAwardType.HardCurrency:
                    this.jPlayerProfile.PlayerResources.AddHardCurrency(this._award.Count);
                    this.jStartUiObjectAnimationSignal.Dispatch(uiElementOriginalPosition, FlyDestinationType.PremiumCoins, this._icon.sprite, this._counterText.text);
                    break;
                case CasinoAwardType.NanoGems:
                    // NanoGems awards are only announced through the dropped signal, with no
                    // direct resource change or fly animation here. Jackpot below instead adds
                    // nano gems directly and flies them to the NanoGems counter.
                    this.jSignalOnNanoGemsDropped.Dispatch(this._award.Count);
                    break;
                case CasinoAwardType.WarehouseProduct:
                case CasinoAwardType.BlueprintOrPickaxe:
                case CasinoAwardType.ProductFirstLevel:
                case CasinoAwardType.ProductSecondLevel:
                case CasinoAwardType.ProductThirdLevel:
                    this.jPlayerProfile.PlayerResources.AddProduct(this._award.ProductId, this._award.Count);
                    this.jStartUiObjectAnimationSignal.Dispatch(uiElementOriginalPosition, FlyDestinationType.Warehouse, this._icon.sprite, this._counterText.text);
                    break;
                // An extra spin grants nothing here; the popup just closes.
                case CasinoAwardType.OneMoreSpin:
                    break;
                case CasinoAwardType.Jackpot:
                    this.jPlayerProfile.PlayerResources.AddNanoGems(this._award.Count);
                    this.jStartUiObjectAnimationSignal.Dispatch(uiElementOriginalPosition, FlyDestinationType.NanoGems, this._icon.sprite, this._counterText.text);
                    break;
            }

           // Every award type, OneMoreSpin included, ends by closing the popup through the Ok
           // path.
           this.OnOkButtonClick();
        }
    }
}
