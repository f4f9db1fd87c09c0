/*
 * Displays one quest award. UpdateItem stores the award action, picks its icon by award type and
 * writes the amount, showing a question mark for random products. Each sprite field is set in the
 * inspector for one award type, while resource awards take their icon from the product texture
 * container. OnPush clears the stored action after the base reset.
 */
using System;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Quests;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.LanraRa.Utilities.Pulls;

namespace AllaVex.Engine.UI.Extensions.QuestPanel
{
    public class QuestAwardItem : GameObjectPullable
    {
        public Signal OnAwardClaimedSignal = new Signal();

        public Image RewardIcon;
        public TextMeshProUGUI RewardCount;


        public Sprite LevelUpSprite;
        public Sprite SoftCurrencySprite;
        public Sprite PremiumCurrencySprite;
        public Sprite ExperienceSprite;
        public Sprite NanoGemsSprite;
        public Sprite RandomProductSprite;

        private IAwardAction _currentAwardAction;

        public void UpdateItem(IAwardAction rewardAction, IAwardDescriptionsData awardsDescriptions, IProductTextureContainer productTextureContainer)
        {
            _currentAwardAction = rewardAction;

            SetRewardIcon(productTextureContainer);

            // Example: a SoftCurrency award with AwardCount 150 shows "150", while
            // GiveRandomProduct shows "?" whatever its count.
            RewardCount.text = _currentAwardAction.AwardType ==
                                     AllaVex.GameLogic.Quests.AwardActionTypes.GiveRandomProduct
                ? "?"
                : _currentAwardAction.AwardCount.ToString();
        }

        private void SetRewardIcon(IProductTextureContainer productTextureContainer)
        {
            switch (_currentAwardAction.AwardType)
            {
                case AllaVex.GameLogic.Quests.AwardActionTypes.LevelUp:
                    RewardIcon.sprite = LevelUpSprite;
                    break;
                case AllaVex.GameLogic.Quests.AwardActionTypes.SoftCurrency:
                    RewardIcon.sprite = SoftCurrencySprite;
                    break;
                case AllaVex.GameLogic.Quests.AwardActionTypes.PremiumCurrency:
                    RewardIcon.sprite = PremiumCurrencySprite;
                    break;
                case AllaVex.GameLogic.Quests.AwardActionTypes.Experience:
                    RewardIcon.sprite = ExperienceSprite;
                    break;
                case AllaVex.GameLogic.Quests.AwardActionTypes.NanoGems:
                    RewardIcon.sprite = NanoGemsSprite;
                    break;
                case AllaVex.GameLogic.Quests.AwardActionTypes.Resources:
                    // Resources awards are cast to GiveProductAward to read the product, so an
                    // action of this type that is a different class throws InvalidCastException.
                    RewardIcon.sprite = productTextureContainer.GetProductSprite(((GiveProductAward)_currentAwardAction).Product);
                    break;
                case AllaVex.GameLogic.Quests.AwardActionTypes.GiveRandomProduct:
                    RewardIcon.sprite = RandomProductSprite;
                    break;
                default:
                    // Any award type without a case throws here, so a new type needs a sprite case
                    // before UpdateItem receives it.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void OnPush()
        {
            base.OnPush();
            _currentAwardAction = null;
        }
    

    }
}
