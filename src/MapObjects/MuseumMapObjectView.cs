/*
 * Map view for the museum building that shows an achievement attention icon while any earned
 * achievement's award is still untaken. It re-checks on achievement changes, unlocks and
 * initialization through three signals subscribed in AddListeners and unsubscribed in
 * RemoveListeners, and its tap handler does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.BuildingSystem.MapObjects {
    public class MuseumMapObjectView : AMapBuildingView
    {
        #region Injections

        [Inject]
        public OnAchievementsChangedSignal jOnAchievementsChangedSignal { get; set; }
        
        [Inject]
        public SignalOnUserAchievementUnlocked jSignalOnUserAchievementUnlocked { get; set; }

        [Inject]
        public SignalOnUserAchievmentsInit jSignalOnUserAchievmentsInit { set; get; }


        [Inject]
        public IUserAchievementsData jUserAchievementsData { set; get; }

        #endregion
        
        
        /// <summary>
        /// Each listener added here must be removed in RemoveListeners, which SetInteractable calls
        /// when the view stops being interactable.
        /// </summary>
        protected override void AddListeners() {
            base.AddListeners();
            jOnAchievementsChangedSignal.AddListener(OnAchievementsChanged);
            jSignalOnUserAchievementUnlocked.AddListener(OnAchievementUnlocked);
            jSignalOnUserAchievmentsInit.AddListener(ShowAttentionIfNeeded);
        }

        protected override void RemoveListeners() {
            base.RemoveListeners();
            jOnAchievementsChangedSignal.RemoveListener(OnAchievementsChanged);
            jSignalOnUserAchievementUnlocked.RemoveListener(OnAchievementUnlocked);
            jSignalOnUserAchievmentsInit.RemoveListener(ShowAttentionIfNeeded);
        }

        protected override void OnBuildingTap() 
        {
        }

        /// <summary>
        /// Friend mode, visible preloader clouds or a locked sub-sector free the view; a locked
        /// building or missing achievement data leaves the icon as it is.
        /// </summary>
        protected override void ShowAttentionIfNeeded()
        {
            if (jGameManager.IsFriendMode || jUIManager.IsPreloaderCloudsActive || MapBuildingModel.IsObjectInLockedSubSector()) 
            {
                AttentionComponent.FreeView(true);
                return;
            }
            
            var mapBuilding = MapObjectModel as IMapBuilding;
            if (mapBuilding != null && mapBuilding.IsLocked) {
                return;
            }
            
            
            if (jUserAchievementsData.UserAchievements == null || jUserAchievementsData.UserAchievements.Count == 0) {
                return;
            }

            
            // AwardTaken == 0 marks an earned achievement whose award has not been claimed; if
            // none remains, the icon is freed.
            if (jUserAchievementsData.UserAchievements.Any(a=>a.IsEarned && a.AwardTaken == 0)) {
                AttentionComponent.ShowIcon(AttentionsTypes.Achievement);
            } else {
                AttentionComponent.FreeView(false);
            }
        }

        private void OnAchievementsChanged(List<IUserAchievement> list) {
            ShowAttentionIfNeeded();
        }

        private void OnAchievementUnlocked(IUserAchievement a) {
            ShowAttentionIfNeeded();
        }

    }
}
