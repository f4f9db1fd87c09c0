/*
 * Shows a reward for watching a video, either a product or premium currency, and on the reward
 * button closes the popup and starts a fly-out animation toward the warehouse or the premium-coin
 * counter. Initialize reads the award from the settings, and SetRewardTexture records the sprite,
 * amount and kind that the click handler later uses.
 */
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Quests;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    public class VideoRewardPopupView : BasePopupView
    {
        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject]
        public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

        [SerializeField]
        private VideoRewardItem _rewardItem;
        [SerializeField]
        private TextMeshProUGUI _rewardDescriptionText;
        [SerializeField]
        private Sprite _premiumCurrencySprite;

        private Sprite _awardSprite;
        private int _awardAmount;
        private bool _isProductAward;

        public override void Initialize(IPopupSettings settings)
        {
            VideoRewardPopupSettings cSettings = (VideoRewardPopupSettings)settings;
            _rewardDescriptionText.text = cSettings.Award.GetAwardProduct.AwardName;
            SetRewardTexture(cSettings.Award);
        }

        private void SetRewardTexture(IAwardAction awardAction)
        {
            // Both casts are tried in turn. An award matching both ends with the premium values
            // because that branch runs second, and one matching neither leaves the fields at their
            // defaults, which sends the click down the premium path.
            IGiveProductAward product = awardAction as IGiveProductAward;
            if (product != null)
            {
                _awardSprite = jProductTextureContainer.GetProductSprite(product.Product);
                _rewardDescriptionText.text = product.GetAwardProduct.AwardName;
                _awardAmount = product.Amount;
                _isProductAward = true;
            }

            IPremiumCurrencyAward name = awardAction as IPremiumCurrencyAward;
            if (name != null)
            {
                _awardSprite = _premiumCurrencySprite;
                // For premium currency the description set in Initialize is replaced by the amount
                // itself.
                _rewardDescriptionText.text = name.PremiumCurrencyCount.ToString();
                _awardAmount = name.PremiumCurrencyCount;
                _isProductAward = false;
            }
        }

        public void OnGetRewardButtonClick()
        {
            OnOkButtonClick();
            // The animation starts at the popup's position, converted to world space through the
            // main camera. Product rewards carry their sprite, while premium rewards pass null.
            if (_isProductAward)
            {
                jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(transform.position), FlyDestinationType.Warehouse, _awardSprite, _awardAmount.ToString());
            }
            else
            {
                jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(transform.position), FlyDestinationType.PremiumCoins, null, _awardAmount.ToString());
            }
        }
    }
}
