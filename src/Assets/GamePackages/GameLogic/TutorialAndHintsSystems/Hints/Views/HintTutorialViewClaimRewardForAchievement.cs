/*
 * Builds the action list for a hint that leads the player to claim an achievement reward. After
 * the base start it queues a panel-show step aimed at the trouble building, then a claim step for
 * the hint's achievement, and only then calls the completion callback. The target GameObject is
 * looked up lazily through the stored hint, so _hint has to be set before the panel step asks for
 * it.
 */
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Input.InputController;
using AllaVex.Engine.UI.Extensions.AchievementPanel;
using System;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;
using ActionShowPanel = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionShowPanel;
using ActionClaimAward = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionClaimAward;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewClaimRewardForAchievement : HintTutorialView
    {
        #region Inject

        [Inject]
        public SignalOnShownPanel jSignalOnShownPopUpPanel { get; set; }
        [Inject]
        public SignalOnUiTap jSignalOnUiTap { get; set; }

        #endregion

        private IHint _hint;

        public override HintType HintType => HintType.ClaimRewardForAchievement;

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            // Hints of another type return here untouched, so the view builds actions only for its
            // own type.
            if (hint.HintType != HintType)
                return;

            base.OnHintStarted(hint, onComplete);
            _hint = hint;

            var actionOpenMuseum = jInjectionBinder.GetInstance<ActionShowPanel>();
            actionOpenMuseum.TargetPanelType = typeof(AchievementPanelView);
            // FindTargetMapObject is passed as a delegate, so the building is looked up when the
            // action needs it, reading the _hint set just above.
            actionOpenMuseum.Init(FindTargetMapObject, veilParams: null);

            actionOpenMuseum.OnActivate += () =>
            {
                IMapObject mapObject = FindMapObjectByID(hint.TroubleBuildingID);

                if (mapObject != null)
                {
                    // The camera aims at the building's position offset by its dimensions; a
                    // building that isn't found leaves the camera as it is.
                    actionOpenMuseum.SetCamera(mapObject.MapPosition + mapObject.Dimensions, CameraZoomValue);
                }

                actionOpenMuseum.IsLookerCollidersActive = false;

                // The looker is hidden when the achievement panel appears, or on the first UI tap
                // after activation.
                jSignalOnShownPopUpPanel.AddListener((view) =>
                {
                    if (view is AchievementPanelView)
                        actionOpenMuseum.HideLooker();
                });

                jSignalOnUiTap.AddOnce((o) =>
                {
                    actionOpenMuseum.HideLooker();
                });
            };

            ActionsToDoList.Add(actionOpenMuseum);

            var actionClaim = jInjectionBinder.GetInstance<ActionClaimAward>();
            actionClaim.InitExplicit(null);
            // The claim step tracks just the achievement named by the hint.
            actionClaim.AchievementsToClaim.Add(hint.TargetAchievementID);

            ActionsToDoList.Add(actionClaim);
            ActionCompletedCallback();
        }

        private GameObject FindTargetMapObject()
        {
            var mapView = jGameManager.GetMapView(_hint.TargetSector);
            return mapView.GetMapObjectById(_hint.TroubleBuildingID).gameObject;
        }
    }
}
