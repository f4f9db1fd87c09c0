/*
 * Runs the tutorial step that builds the first residential building in the Town sector. A press on
 * the city shop button, with its own replica, comes first: it highlights that button and leaves
 * only it and the confirm panel's build button enabled. The build action follows at the fixed
 * residential position and size, and its completion restores the HUD and the confirm panel.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.Views;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewBuildResidental : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.BuildResidental) return;

            base.OnTutorialStepStarted(stepType, onComplete);
            
            var hudView = UIManager.GetPanel<HudView>();
            var constractConfirm = UIManager.GetPanel<ConstractConfirmPanelView>();
                        
            var showBuildingsShop = AddPressBuildingsShopAction(BusinessSectorsTypes.Town, BuildingsCategories.Residential,
                hudView.ButtonCity, "TUTORIAL_REPLIC_CONSTRUCT_RESIDENTAL", ReplicCharacter.Girl, ReplicPosition.Left,
                CharacterExpression.Idle);
            // Unlike the park and factory steps, the camera target here is a fixed position, with
            // no sector offset added.
            showBuildingsShop.SetCamera(TutorialConst.ResidentialCameraPos, speed: 2f);
            showBuildingsShop.OnActivate += () =>
            {
                hudView.SetButtonsAndTogglesEnabled(false);
                hudView.AnimationButtonCity.enabled = true;
                hudView.GameObjectButtonCity.SetActive(true);
                hudView.GameObjectParticlesCity.SetActive(true);
                hudView.ButtonCity.enabled = true;
                
                constractConfirm.SetButtonsAndTogglesEnabled(false);
                constractConfirm.BuildButton.enabled = true;
            };
            showBuildingsShop.OnComplete += () =>
            {
                // ButtonCity is disabled along with its highlight, so the HUD stays locked until
                // the build completes.
                hudView.ButtonCity.enabled = false;
                hudView.AnimationButtonCity.enabled = false;
                hudView.GameObjectParticlesCity.SetActive(false);
            };
            
            // Placement is limited to ResidentalPos with ResidentalDimensions, and the build
            // carries its own replica key, separate from the shop replica.
            var build = AddBuildBuildingActions(BusinessSectorsTypes.Town, 56, TutorialConst.ResidentalPos,
                TutorialConst.ResidentalDimensions, "TUTORIAL_REPLIC_PLACE_DWELLING_TO_MARKED_ZONE");
            
            build.OnComplete += () =>
            {
                constractConfirm.SetButtonsAndTogglesEnabled(true);
                hudView.SetButtonsAndTogglesEnabled(true);
            };
            ActionCompletedCallback();
        }
    }
}
