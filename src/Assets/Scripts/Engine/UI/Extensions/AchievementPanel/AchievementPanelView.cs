/*
 * Lists the user's achievements, handles reward claims and shows or hides a cup over a museum
 * building depending on whether any achievement is earned. LoadAchievments builds one item view
 * per entry in UserAchievementData and sets listCreated. Until that flag is set, UpdatePanel and
 * UpdateAchievement do nothing. Once it is set, they refresh each item and move earned items to
 * the top. Both Show overloads freeze the scroll view until the show effect ends, and Hide and
 * every refresh re-evaluate the cup.
 */
using System.Linq;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.Analytics.Model;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace AllaVex.Engine.UI.Extensions.AchievementPanel
{
    public class AchievementPanelView : UIPanelView
    {
        [Inject]
        public IUserAchievementsData UserAchievementData { get; set; }

        [SerializeField]
        private ItemContainer _achivementsItemsContainer;

        [SerializeField]
        private AchievementItemView _itemPrefab;

        [SerializeField]
        private ScrollRect _scroll;

        [SerializeField]
        private TextMeshProUGUI _headerText;

        [Inject]
        public SignalShowAchievementCupOverBuilding jSignalShowAchievementCupOverBuilding { get; set; }

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

		[Inject]
		public Assets.LanraRa.UI.Core.Signals.SignalOnRewardClaimed jSignalOnRewardClaimed { get; set; }

		[Inject]
		public Assets.Scripts.Engine.Analytics.SignalOnAchievementCompleted jSignalOnAchievementCompleted { get; set; }

		/// <summary>
		/// Set only by Show(IMapObject). The parameterless Show leaves it unchanged, so
		/// HideAchievementCup acts on whatever museum was last passed in, or does nothing while it
		/// is null.
		/// </summary>
		public IMuseumBuilding MuseumBuildingObject;

        /// <summary>
        /// Gates UpdateIcons so item casts and refreshes run only after LoadAchievments has filled
        /// the container; nothing in this class sets it back to false.
        /// </summary>
        private bool listCreated;

        public void UpdatePanel()
        {
            UpdateIcons();
        }

        public void LoadAchievments()
        {
            _achivementsItemsContainer.InstaniteContainer(_itemPrefab, 0);

            // Existing items are cleared so each call rebuilds the list from UserAchievements
            // instead of appending to earlier rows.
            _achivementsItemsContainer.ClearCurrentItems();

            for (int i = 0; i < UserAchievementData.UserAchievements.Count; i++)
            {
                var link = _achivementsItemsContainer.AddItem() as AchievementItemView;
                var achivement = UserAchievementData.UserAchievements[i];
                link.UpdateItem(achivement);
                // Each item reports its own claim back through this listener, so OnClimeReward
                // receives the exact view that was pressed.
                link.OnClimeRewardSignal.AddListener((item) =>
                {
                    OnClimeReward(item);
                });
            }

            listCreated = true;
        }

        public void UpdateAchievement(ICondition achievement)
        {
            UpdateIcons();
        }

        bool isUpgrading = false;

        private void UpdateIcons()
        {
            if (listCreated == false)
            {
                return;
            }

            for (int i = 0; i < _achivementsItemsContainer.CurrentItems.Count; i++)
            {
                var item = (AchievementItemView)_achivementsItemsContainer.CurrentItems[i];
                item.UpdateState();
                if (item.CurrentAchivement.IsEarned)
                {
                    // Earned items are moved to the top one at a time in list order, so among
                    // earned items the last one processed ends up first: A (earned), B, C (earned)
                    // becomes C, A, B.
                    item.CacheGameObject.transform.SetAsFirstSibling();
                }
            }

            // Called after every refresh so the cup over the building follows the updated earned
            // states.
            CheckRemainingAchievements();
        }

        private void OnClimeReward(AchievementItemView item)
        {
			var obj = item.CurrentAchivement.GetBalanceAchievementObject();
			// The completion signal is dispatched before TakeAward runs, so it fires whatever the
			// outcome of the claim.
			jSignalOnAchievementCompleted.Dispatch(new AchievementInfo(obj.Title, item.CurrentAchivement.BalanceID.Value, obj.AwardActions));

			// The item is hidden while the award is taken. The first callback removes it from the
			// container, and the second makes it visible again so it can be claimed once more.
			item.gameObject.SetActive(false);
			item.CurrentAchivement.TakeAward(() =>
			{
				_achivementsItemsContainer.RemoveItem(item);
			},
			()=> {
				item.gameObject.SetActive(true);
			});
			// Dispatched right after TakeAward is called, not from either callback, together with
			// the item's claim button.
			jSignalOnRewardClaimed.Dispatch(item.CurrentAchivement.GetBalanceAchievementObject(), item.climeButton);
        }

        public void Show(IMapObject mapObject)
        {
            // Explicit cast: a map object that does not implement IMuseumBuilding throws
            // InvalidCastException here before the panel opens.
            MuseumBuildingObject = (IMuseumBuilding)mapObject;

            _headerText.text = mapObject.Name;

            if (_scroll != null)
            {
                // The scroll is reset to the top and locked while the show effect plays;
                // ShowEffectEnded unlocks it.
                _scroll.verticalNormalizedPosition = 1f;
                _scroll.vertical = false;
                _scroll.enabled = false;
            }

            base.Show();
        }

        public override void Show()
        {
            _headerText.text = Singleton<LocalizationMLS>.Instance.GetText("ACHIEVEMENTS_LABEL_ACHIEVEMENTS");

            if (_scroll != null)
            {
                _scroll.verticalNormalizedPosition = 1f;
                _scroll.vertical = false;
                _scroll.enabled = false;
            }

			base.Show();
        }

        protected override void ShowEffectEnded(ISpecialEffect specialEffect)
        {
            if (_scroll != null)
            {
                // Scrolling is allowed only once the hard tutorial is completed, and the position
                // is reset to the top again.
                _scroll.enabled = jHardTutorial.IsTutorialCompleted;
                _scroll.vertical = jHardTutorial.IsTutorialCompleted;
                _scroll.verticalNormalizedPosition = 1f;
            }

            base.ShowEffectEnded(specialEffect);
        }

        public override void Hide()
        {
            base.Hide();
            // After closing, the cup is recomputed so it reflects any claims made while the panel
            // was open.
            CheckRemainingAchievements();
        }

        private void ShowCupOverBuilding()
        {
            jSignalShowAchievementCupOverBuilding.Dispatch();
        }

        private void CheckRemainingAchievements()
        {
            // A null or empty list and a list with nothing earned both lead to HideAchievementCup;
            // any earned entry dispatches the show-cup signal.
            if (UserAchievementData.UserAchievements != null && UserAchievementData.UserAchievements.Count > 0)
            {
                var anyEarned = UserAchievementData.UserAchievements.Any(ach => ach.IsEarned);

                if (anyEarned)
                {
                    ShowCupOverBuilding();
                }
                else
                    HideAchievementCup();
            }
            else
                HideAchievementCup();
        }

        private void HideAchievementCup()
        {
            // Requires both a museum and an existing cup. The reference is cleared and IsCupAdded
            // reset, so calling this again is a no-op.
            if (MuseumBuildingObject != null && MuseumBuildingObject.CupOverBuilding != null)
            {
                MuseumBuildingObject.CupOverBuilding.RemoveCupOverBuilding();
                MuseumBuildingObject.CupOverBuilding = null;
                MuseumBuildingObject.IsCupAdded = false;
            }
        }
    }
}
