/*
 * Renders one day of the daily bonus track. UpdateItem hides all three serialized state blocks
 * (completed, current and upcoming day), picks one by comparing the item's day with the current
 * day, and has it show the first award's icon, count, localized day label and icon scale. Icons
 * come from the product texture container for resources, or from serialized sprites for
 * currencies, gems and crystal colors.
 */
using Assets.Scripts.GameLogic.DailyBonus.Impl;
using Assets.LanraRa.Utilities.Pulls;
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using System;
namespace Assets.Scripts.Engine.UI.Views.DailyBonus
{
    public class DailyBonusItem : GameObjectPullable
    {
        /// <summary>
        /// Used for days before the current day; UpdateItem also starts from this state.
        /// </summary>
        [SerializeField]
        DailyBonusItemState _completDayDatState;
        [SerializeField]
        DailyBonusItemState _currentDayState;
        [SerializeField]
        DailyBonusItemState _nextDayState;

        [SerializeField]
        private Sprite _softBonusValueSprite;
        [SerializeField]
        private Sprite _hardBonusValueSprite;
        [SerializeField]
        private Sprite _gemsBonusValueSprite;

        [SerializeField]
        private Sprite _crystalBlueSprite;
        [SerializeField]
        private Sprite _crystalRedSprite;
        [SerializeField]
        private Sprite _crystalGreenSprite;

        /// <summary>
        /// Overwritten on every UpdateItem; left null when the award type or crystal color has no
        /// sprite here.
        /// </summary>
        public Sprite AwardIcon;

        public void UpdateItem(DailyBonusData bonusData, int itemDay, int currentDay, IProductTextureContainer productTextures)
        {
            // Example with currentDay 3: itemDay 2 keeps the completed state, itemDay 3 picks the
            // current state and itemDay 5 picks the next-day state.
            DailyBonusItemState state = _completDayDatState;
            // All three blocks are hidden first so only the chosen one, which UpdateState
            // activates, stays visible.
            _completDayDatState.SetActive(false);
            _currentDayState.SetActive(false);
            _nextDayState.SetActive(false);
            if (itemDay == currentDay)
            {
                state = _currentDayState;
            }
            if (itemDay > currentDay)
            {
                state = _nextDayState;
            }
            
            // Only the first award action is shown; the list needs at least one entry or indexing
            // throws.
            var awardAction = bonusData.AwardActionDatas[0];
            AwardIcon = null;
            int value = bonusData.AwardActionDatas[0].AwardCount;
            var type = DailyBonusIconSize.GeneralIcon;
            switch (awardAction.AwardType)
            {
                case AllaVex.GameLogic.Quests.AwardActionTypes.Resources:
                    // Assumes a Resources award is a GiveProductAward; any other runtime type
                    // makes the cast throw InvalidCastException.
                    var giveProductAction = (AllaVex.GameLogic.Quests.GiveProductAward)bonusData.AwardActionDatas[0];
                    AwardIcon = productTextures.GetProductSprite(giveProductAction.Product);
                    break;
                case AllaVex.GameLogic.Quests.AwardActionTypes.SoftCurrency:
                    AwardIcon = _softBonusValueSprite;
                    break;
                case AllaVex.GameLogic.Quests.AwardActionTypes.PremiumCurrency:
                    AwardIcon = _hardBonusValueSprite;
                    break;
                case AllaVex.GameLogic.Quests.AwardActionTypes.NanoGems:
                    AwardIcon = _gemsBonusValueSprite;
                    break;
                case AllaVex.GameLogic.Quests.AwardActionTypes.Crystal:

                    // Assumes a Crystal award is a LaboratoryCrystalsAward; crystal awards also
                    // switch to the smaller icon scale.
                    var giveCrystallAction = (AllaVex.GameLogic.Quests.LaboratoryCrystalsAward)bonusData.AwardActionDatas[0];
                    type = DailyBonusIconSize.CrystallIcon;
                    switch (giveCrystallAction.CrystallColor)
                    {
                        case AllaVex.GameLogic.Crystals.Impl.ECrystallColor.CRYSTAL_BLUE:
                            AwardIcon = _crystalBlueSprite;
                            break;
                        case AllaVex.GameLogic.Crystals.Impl.ECrystallColor.CRYSTAL_GREEN:
                            AwardIcon = _crystalGreenSprite;
                            break;
                        case AllaVex.GameLogic.Crystals.Impl.ECrystallColor.CRYSTAL_RED:
                            AwardIcon = _crystalRedSprite;
                            break;
                    }
                    break;
                default:
                    break;
            }
            state.UpdateState(AwardIcon, value, itemDay, type);
        }
    }
    /// <summary>
    /// A value type holding references to one state's UI objects. Its methods act on those
    /// referenced objects, and calling them on the serialized fields changes the fields in place.
    /// </summary>
    [Serializable]
    public struct DailyBonusItemState
    {
        [SerializeField]
        private GameObject _stateGo;
        [SerializeField]
        private TextMeshProUGUI _awardCounter;
        [SerializeField]
        private Image _awardIcon;
        [SerializeField]
        private TextMeshProUGUI _dayNum;
        [SerializeField]
        private Vector2 _generalIconSize;
        [SerializeField]
        private Vector2 _crystallIconSize;


        public void SetActive(bool activeSelft)
        {
            _stateGo.SetActive(activeSelft);
        }

        private void SetIconSize(DailyBonusIconSize iconSize)
        {

            switch (iconSize)
            {
                case DailyBonusIconSize.CrystallIcon:
                    // Crystal icons are drawn at 70% scale and all other award icons at full
                    // scale.
                    _awardIcon.transform.localScale = new Vector3(0.7f, 0.7f);
                    break;
                case DailyBonusIconSize.GeneralIcon:
                    _awardIcon.transform.localScale = new Vector3(1f, 1f);
                    break;
                default:
                    break;
            }
        }

        public void UpdateState(Sprite awardIcon, int awardCount, int dayNum, DailyBonusIconSize iconSizeType)
        {
            SetActive(true);
            // The localized day label is followed by a space and the number; for example, day 4
            // appends " 4".
            _dayNum.text = Singleton<LocalizationMLS>.Instance.GetText("DAILYBONUS_ITEM_LABEL_DAY", false)
                + string.Format(" {0}", dayNum);
            _awardCounter.text = awardCount.ToString();
            _awardIcon.sprite = awardIcon;
            SetIconSize(iconSizeType);
        }

    }
}
