/*
 * Runs the tutorial step that builds a metal-category factory in the HeavyIndustry sector. It
 * registers two actions: a press on the industrial shop button with the camera moved to the
 * factory position plus the sector offset, then the build itself. Both actions switch off product
 * collection on showing the mine panel and hide the ready-products markers. The shop action also
 * narrows the HUD and the confirm panel to a single button each, and the build's completion opens
 * them again.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.MinePanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewBuildMetalBarsFactory : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.BuildMetalBarsFactory) return;

            base.OnTutorialStepStarted(stepType, onComplete);
            
            var hudView = UIManager.GetPanel<HudView>();
            var minePanel = UIManager.GetPanel<MinePanelView>();
            var constractConfirm = UIManager.GetPanel<ConstractConfirmPanelView>();
            
            var showBuildingsShop = AddPressBuildingsShopAction(BusinessSectorsTypes.HeavyIndustry, BuildingsCategories.Metal,
                hudView.ButtonIndustrial, string.Empty, ReplicCharacter.Girl, ReplicPosition.Left,
                CharacterExpression.Idle);
            showBuildingsShop.SetCamera((TutorialConst.MetalBarsFactoryPos + GetSectorOffset(BusinessSectorsTypes.HeavyIndustry)), speed: 2f);
            showBuildingsShop.OnActivate += () =>
            {
                // Before the HUD is narrowed, the mine panel is told not to collect products when
                // shown, the ready-products markers are hidden, and the panel is closed.
                minePanel.CollectProductsOnShow = false;
                jWorldSpaceCanvas.ReadyProudctsController.gameObject.SetActive(false);
                minePanel.Hide();
                
                hudView.SetButtonsAndTogglesEnabled(false);
                hudView.AnimationButtonIndustrial.enabled = true;
                hudView.GameObjectButtonIndustrial.SetActive(true);
                hudView.GameObjectParticlesIndustrial.SetActive(true);
                hudView.ButtonIndustrial.enabled = true;
                
                constractConfirm.SetButtonsAndTogglesEnabled(false);
                constractConfirm.BuildButton.enabled = true;
            };
            // Only the highlight is switched off here. ButtonIndustrial stays enabled until the
            // build's completion re-enables the whole HUD.
            showBuildingsShop.OnComplete += () =>
            {
                hudView.AnimationButtonIndustrial.enabled = false;
                hudView.GameObjectParticlesIndustrial.SetActive(false);
            };
            
            var build = AddBuildBuildingActions(BusinessSectorsTypes.HeavyIndustry, 97, TutorialConst.MetalBarsFactoryPos,
                TutorialConst.MetalBarsFactoryDimentions);
            build.OnComplete += () =>
            {
                constractConfirm.SetButtonsAndTogglesEnabled(true);
                hudView.SetButtonsAndTogglesEnabled(true);
            };
            // The same mine-panel suppression is applied again when the build activates, so it
            // also holds while the building is being placed.
            build.OnActivate += () =>
            {
                minePanel.CollectProductsOnShow = false;
                jWorldSpaceCanvas.ReadyProudctsController.gameObject.SetActive(false);
            };
            ActionCompletedCallback();
        }
    }
}
