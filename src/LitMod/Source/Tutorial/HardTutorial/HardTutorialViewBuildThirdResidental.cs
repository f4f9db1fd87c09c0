/*
 * Runs the tutorial step that has the player open the second quest goal and then build a dwelling
 * house at a fixed town position. OnTutorialStepStarted adds its actions in order: an optional tap
 * to open the quests panel, a pause, a replica that scrolls to and bounces the second-goal quest
 * item, a pause, and a press on that item. Only if no dwelling house stands at
 * TutorialConst.Residental3Pos yet does it also add the shop and build actions. The quests, HUD
 * and confirm panels are fetched once and captured by the action callbacks, which lock and unlock
 * their controls around each action.
 */
#region using directives

using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

#endregion

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewBuildThirdResidental : HardTutorialView
    {
        public HardTutorialViewBuildThirdResidental()
        {
        }

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            // Returns before base setup for any step but BuildThirdResidental, so other steps add
            // no actions here.
            if (stepType != StepType.BuildThirdResidental)
                return;

            base.OnTutorialStepStarted(stepType, onComplete);

            HudView hudView = UIManager.GetPanel<HudView>();
            ConstractConfirmPanelView constractConfirm = UIManager.GetPanel<ConstractConfirmPanelView>();
            QuestsBuildingPanelView questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView>();
            
            // The tap on the quest building is added only when the panel is closed; if it is
            // already open, the step goes straight to the pause and replica.
            if (!questsPanelView.Visible)
            {
                AddShowBuildingPanelAction(typeof(QuestsBuildingPanelView), BusinessSectorsTypes.Town, FindQuestBuildingGameObject, Vector2.zero, Vector2.zero, PointerMode.Tap, false);
            }
            
            AddWaitForSecondsAction(2f);

            TutorialActionMessage msg = AddOnlyReplicAction("TUTORIAL_REPLIC_GREAT_GO_SECOND_GOAL", ReplicCharacter.Girl, ReplicPosition.LeftBubbleUp, CharacterExpression.Hide, false);
            msg.OnComplete += delegate
            {
                // Runs after the replica closes: scrolls the quests panel so the second-goal item
                // is in view before it bounces and before the press action below targets it
                // through GetButton.
                QuestInfoView qInfo = questsPanelView.GetQuestItem(TutorialConst.QuestSecondGoalID);
                questsPanelView.ScrollTo(qInfo);
                qInfo.PlayBounce(0);
            };
            
            AddWaitForSecondsAction(2f);

            TutorialActionPressButton pressButton = AddPressButtonAction(GetButton, true);
            // The panel's controls are disabled while the press is pending and re-enabled on
            // completion, just before the panel is hidden.
            pressButton.OnActivate += delegate
            {
                questsPanelView.SetButtonsAndTogglesEnabled(false);

            };
            pressButton.OnComplete += delegate
            {
                questsPanelView.SetButtonsAndTogglesEnabled(true);
                questsPanelView.Hide();
            };

            pressButton.IsLookerCollidersActive = false;

            // When the house already exists at Residental3Pos, the shop and build actions are left
            // out and the step ends after the quest item press.
            if (!IsBuildingAlreadyConstructed())
            {
                TutorialActionShowPanel showBuildings = AddPressBuildingsShopAction(BusinessSectorsTypes.Town, BuildingsCategories.Residential, hudView.ButtonCity, string.Empty,
                                                                                    ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Idle, true);
                showBuildings.SetCamera(TutorialConst.Residental3Pos + GetSectorOffset(BusinessSectorsTypes.Town), 0.1f, 2f);
                // HUD controls are disabled as a group, then only the city button, its animation,
                // object and particles are turned back on; on the confirm panel only the build
                // button stays enabled. Both stay locked until the build action below completes.
                showBuildings.OnActivate += delegate
                {
                    hudView.SetButtonsAndTogglesEnabled(false);
                    hudView.AnimationButtonCity.enabled = true;
                    hudView.GameObjectButtonCity.SetActive(true);
                    hudView.GameObjectParticlesCity.SetActive(true);
                    hudView.ButtonCity.enabled = true;
                    constractConfirm.SetButtonsAndTogglesEnabled(false);
                    constractConfirm.BuildButton.enabled = true;
                };
                showBuildings.OnComplete += delegate
                {
                    hudView.ButtonCity.enabled = false;
                    hudView.AnimationButtonCity.enabled = false;
                    hudView.GameObjectParticlesCity.SetActive(false);
                };

                // Completing this action is what restores the confirm panel and HUD that the shop
                // action locked on activation.
                TutorialActionStartBuildBuilding buildResidental = AddBuildBuildingActions(BusinessSectorsTypes.Town, 56, TutorialConst.Residental3Pos, TutorialConst.ResidentalDimensions, string.Empty);
                buildResidental.OnComplete += delegate
                {
                    constractConfirm.SetButtonsAndTogglesEnabled(true);
                    hudView.SetButtonsAndTogglesEnabled(true);
                };
            }

            ActionCompletedCallback();
        }

        /// <summary>
        /// True when a dwelling house view is found at the integer cell of Residental3Pos in the
        /// town sector; OnTutorialStepStarted uses it to drop the build actions.
        /// </summary>
        public bool IsBuildingAlreadyConstructed()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.DwellingHouse, 0, TutorialConst.Residental3Pos.intX, TutorialConst.Residental3Pos.intY) != null;
        }


        private GameObject FindQuestBuildingGameObject()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.Quests, 0).gameObject;
        }

        /// <summary>
        /// Fetches the panel again on each call instead of using the one captured in
        /// OnTutorialStepStarted, and returns the second-goal quest item as the button to press.
        /// </summary>
        private GameObject GetButton()
        {
            QuestsBuildingPanelView questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView>();
            return questsPanelView.GetQuestItem(TutorialConst.QuestSecondGoalID).gameObject;
        }
    }
}
