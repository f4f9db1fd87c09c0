/*
 * Daily bonus panel. Each time it is enabled, it rebuilds one item per configured bonus day, marks
 * the current day, and after half a second scrolls the list toward that day. The collect button is
 * enabled only when bonus data exists for the next day. Clicking collect while today's bonus is
 * still open disables the button, asks the bonus data to collect the next day with Hide as the
 * callback, and starts a fly animation picked by the first award's type. Any other click just
 * hides the panel.
 */
using System.Collections;

using Assets.Scripts.GameLogic.DailyBonus.Api;
using Assets.Scripts.GameLogic.DailyBonus.Impl;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;

using UnityEngine;
using UnityEngine.UI;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

namespace Assets.Scripts.Engine.UI.Views.DailyBonus
{
    public class DailyBonusView : UIPanelView
    {
        [SerializeField]
        private ScrollRect _scrollRect = null;

        [SerializeField]
        private Button _collectButton = null;

        [SerializeField]
        private ItemContainer _dailyBonusesContainer = null;

        [SerializeField]
        private DailyBonusItem _dailyBonusItemPrefab = null;

        /// <summary>
        /// The day treated as current, 1-based: DailyBonusDay+1 while today's bonus is open,
        /// DailyBonusDay+2 once it is collected; for example, DailyBonusDay 2 gives 3 or 4.
        /// </summary>
        private int currentCollectedDay;

        #region Injects

        [Inject]
        public IDailyBonusBalanceData jDailyBonusData { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject]
        public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

        [Inject]
        public SignalOnNanoGemsDropped jSignalOnNanoGemsDropped { get; set; }

        #endregion

        #region UnityEvents

        protected override void Awake()
        {
            base.Awake();
            // The container is instantiated once with the item prefab; later enables only clear
            // and refill its items.
            if (!_dailyBonusesContainer.IsInstantiateed)
                _dailyBonusesContainer.InstaniteContainer(_dailyBonusItemPrefab, 0);
        }

        private void OnDisable()
        {
            // Items are cleared on both disable and enable, and OnEnable clears before UpdateView
            // adds, so a re-enabled panel does not stack a second set.
            _dailyBonusesContainer.ClearCurrentItems();
        }

        private void OnEnable()
        {
            _dailyBonusesContainer.ClearCurrentItems();
            UpdateView();
        }

        #endregion

        private void UpdateView()
        {
            _collectButton.interactable = jDailyBonusData.GetDailyBonusDataByDay(jPlayerProfile.DailyBonusDay+1) != null;
            currentCollectedDay = jPlayerProfile.IsDailyBonusColletedToday ? jPlayerProfile.DailyBonusDay+2 : jPlayerProfile.DailyBonusDay+1;

            for (int i = 0; i < jDailyBonusData.DailyBonusDatas.Count; i++)
            {
				DailyBonusData data = jDailyBonusData.DailyBonusDatas[i];

				DailyBonusItem item = _dailyBonusesContainer.AddItem() as DailyBonusItem;
				
				// Items are numbered from 1, so the item's day can be compared directly with
				// currentCollectedDay.
				item.UpdateItem(data, i+1, currentCollectedDay, jProductTextureContainer);
			}
			StartCoroutine(SetCurrentDay());
		}
		
		private IEnumerator SetCurrentDay()
		{
			yield return new WaitForSeconds(0.5f);
			// Example: current day 3 of 10 gives 0.3, and Lerp(1.15, 0, 0.3) = 0.805. A
			// ScrollRect's vertical position 1 is the top, so later days scroll further down.
			float normalizedPosition = (float)currentCollectedDay / (float)jDailyBonusData.DailyBonusDatas.Count;
			float deltaPosition = Mathf.Lerp(1.15f, 0.0f, normalizedPosition);
			_scrollRect.verticalNormalizedPosition = deltaPosition;

		}

        public void OnCollectClick()
        {
            // The button is switched off before collecting, so the interactable check also turns a
            // second click into a plain Hide.
            if (!jPlayerProfile.IsDailyBonusColletedToday &&  _collectButton.interactable)
            {
                _collectButton.interactable = false;
                jDailyBonusData.CollectDailyBonus(jPlayerProfile.DailyBonusDay + 1, Hide);
                MakeRewardAnimation();
            }
            else
                Hide();
        }
		
		private void MakeRewardAnimation()
        {
            // Used as a 0-based index, DailyBonusDay selects the entry and item for day
            // DailyBonusDay+1, the day being collected.
            DailyBonusData colletedReward = jDailyBonusData.DailyBonusDatas[jPlayerProfile.DailyBonusDay];
            DailyBonusItem item = _dailyBonusesContainer.CurrentItems[jPlayerProfile.DailyBonusDay] as DailyBonusItem;

            // Only the first award drives the animation. Soft and premium currency fly to their
            // coin counters, crystals and resources fly the item's award icon to the warehouse,
            // nano gems go through their own signal, and other types get no animation.
            switch (colletedReward.AwardActionDatas[0].AwardType)
            {
            case AwardActionTypes.SoftCurrency:
                jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(item.transform.position), FlyDestinationType.SoftCoins, null, colletedReward.AwardActionDatas[0].AwardCount.ToString());
                return;
            case AwardActionTypes.PremiumCurrency:
                jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(item.transform.position), FlyDestinationType.PremiumCoins, null, colletedReward.AwardActionDatas[0].AwardCount.ToString());
                return;
            case AwardActionTypes.NanoGems:
                jSignalOnNanoGemsDropped.Dispatch(colletedReward.AwardActionDatas[0].AwardCount);
                return;
            case AwardActionTypes.Crystal:
                jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(item.transform.position), FlyDestinationType.Warehouse, item.AwardIcon, colletedReward.AwardActionDatas[0].AwardCount.ToString());
                return;
            case AwardActionTypes.Resources:
                jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(item.transform.position), FlyDestinationType.Warehouse, item.AwardIcon, colletedReward.AwardActionDatas[0].AwardCount.ToString());
                break;
            default:
                return;
            }
        }
    }
}
