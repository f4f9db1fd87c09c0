/*
 * Runs the tutorial step that builds a second residential building in the Town sector. At step
 * start it hides the dwelling and upgrade-with-products panels. It then registers a one-second
 * wait, a press on the city shop button with its replica and camera position, and the build at the
 * second residential position. The shop action narrows the HUD and the confirm panel to one button
 * each, and the build's completion re-enables both.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.Upgrade;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewBuildSecondResidental : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.BuildSecondResidental) return;

            base.OnTutorialStepStarted(stepType, onComplete);
            
            // Both panels are hidden as soon as the step starts, before any registered action
            // runs.
            UIManager.GetPanel<DwellingPanelView>().Hide();
            UIManager.GetPanel<UpgradeWithProductsPanelView>().Hide();
            
            var hudView = UIManager.GetPanel<HudView>();
            var constractConfirm = UIManager.GetPanel<ConstractConfirmPanelView>();
            
            AddWaitForSecondsAction(1f);
            
            var showBuildingsShop = AddPressBuildingsShopAction(BusinessSectorsTypes.Town, BuildingsCategories.Residential,
                hudView.ButtonCity, "TUTORIAL_REPLIC_LETS_BUILD_ANOTHER_ONE", ReplicCharacter.Girl, ReplicPosition.Left,
                CharacterExpression.Idle);
            showBuildingsShop.SetCamera(TutorialConst.SecondResidentialCameraPos, speed: 2f);
            showBuildingsShop.IsLookerCollidersActive = false;
            showBuildingsShop.NeedDisableBuildingsColliders = true;
            // The blanket disable runs first, so afterwards only the city button on the HUD and
            // the build button on the confirm panel are turned back on.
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
                hudView.ButtonCity.enabled = false;
                hudView.AnimationButtonCity.enabled = false;
                hudView.GameObjectParticlesCity.SetActive(false);
            };
            
            // Placement uses Residental2Pos with DuplexDimensions and the duplex replica key. Its
            // completion restores the panels that the shop action narrowed.
            var build = AddBuildBuildingActions(BusinessSectorsTypes.Town, 142, TutorialConst.Residental2Pos,
                TutorialConst.DuplexDimensions, "TUTORIAL_REPLIC_PLACE_DUPLEX");
            build.OnComplete += () =>
            {
                constractConfirm.SetButtonsAndTogglesEnabled(true);  
                hudView.SetButtonsAndTogglesEnabled(true);
            };

            ActionCompletedCallback();
        }

        /// <summary>
        /// Returns the Town dwelling-house view that FindMapObjectViewOnMapByType yields for index
        /// 1.
        /// </summary>
        private MapObjectView FindDwelling()
        {
            var dwelling = FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.DwellingHouse, 1);
            return dwelling;
        }
    }
}
