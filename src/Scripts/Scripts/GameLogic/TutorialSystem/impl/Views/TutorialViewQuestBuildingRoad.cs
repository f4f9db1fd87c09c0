/*
 * Guides the player to build a road to the sector's quest building. First it waits until soft
 * currency reaches Level2SoftCurrency and the level-up panel is closed. Two road buttons are then
 * pressed in turn, the needed road cells are highlighted from positions stored on jTutorial, and a
 * build-road action for the sector's building id ends the step. Both press actions are tied to the
 * build-road action's PreActivateIsCompletedCheck.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.Engine.UI.Views.LevelUpPanel;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewQuestBuildingRoad : TutorialView
    {
        /// <summary>
        /// The soft-currency threshold tested by the first wait.
        /// </summary>
        public const int Level2SoftCurrency = 80;

        [SerializeField]
        private Button _roadButton;

        [SerializeField]
        private Button _roadButtonAdd;

        [SerializeField]
        private GameObject _placeRoadHighlightMetalBars;
        [SerializeField]
        private GameObject _placeRoadHighlightBakery;

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.Industrial_QuestBuildingRoad && stepType != StepType.Farm_QuestBuildingRoad) return;
            base.OnTutorialStepStarted(stepType, onComplete);

            var isIndustrial = (stepType == StepType.Industrial_QuestBuildingRoad);

            AddWaitForTargetSectorIfNeedActions(!isIndustrial ? FarmBusinesSectorID : HeavyBusinesSectorID, true);

            var levelUpPanelView = UIManager.GetPanel<LevelUpPanelView>();

            // The 3 s wait is tied to SoftCurrency >= 80. A balance of 79 fails the check and 80
            // passes.
            AddWaitForSecondsAction(3f).SetDependencyWithAction(() => jPlayerProfile.PlayerResources.SoftCurrency >= Level2SoftCurrency);
            // Tied to the level-up panel's GameObject being inactive. The panel is fetched once at
            // step start.
            AddWaitForPanelCloseAction(levelUpPanelView).SetDependencyWithAction(() => !levelUpPanelView.gameObject.activeSelf);

            // The main road button is queued before the add button. The camera is set only on the
            // first of the two.
            TutorialActionPressButton roadButtonAction = AddPressButtonAction(_roadButton, EArrowMode.TopLeft);
            TutorialActionPressButton roadButtonAddAction = AddPressButtonAction(_roadButtonAdd, EArrowMode.TopLeft);
            roadButtonAction.SetCamera(!isIndustrial
                                           ? TutorialViewSharedControls.BakeryCameraPos
                                           : TutorialViewSharedControls.FactoryCameraPos, .1f, 2.5f);

            // Both the highlight object and the stored road positions are chosen by sector.
            AddHighlightNeededRoadAction(!isIndustrial ? _placeRoadHighlightBakery : _placeRoadHighlightMetalBars,
                !isIndustrial ? jTutorial.BuildRoadForBakeryPositions : jTutorial.BuildRoadForMetalFactoryPositions);

            // Uses the same 116 / 97 values as the quest-building step. The returned action
            // supplies the check that the button presses depend on.
            TutorialActionBuildRoadForBuilding buildRoadAction = AddBuildRoadForAction(!isIndustrial ? 116 : 97);
            // Both press actions share one check, the build-road action's
            // PreActivateIsCompletedCheck.
            roadButtonAction.SetDependencyWithAction(buildRoadAction.PreActivateIsCompletedCheck);
            roadButtonAddAction.SetDependencyWithAction(buildRoadAction.PreActivateIsCompletedCheck);

            ActionCompletedCallback();
        }
    }
}
