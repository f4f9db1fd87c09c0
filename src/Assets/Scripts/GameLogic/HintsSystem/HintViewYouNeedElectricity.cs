/*
 * Leads the player to build an energy building in two queued steps: opening the buildings shop on
 * its energy tab, then starting construction of one of the listed map object types. A one-shot
 * click listener on the shared build button hides the arrow and the current replic when the shop
 * is first opened. ActionCompletedCallback runs after both steps are queued, and this view does
 * not set any list dependencies.
 */
using Assets.LanraRa.UI.Core;
using Assets.LanraRa.UI.Implemented.Screens;
using Assets.Scripts.GameLogic.ReplicsSystem.impl;
using Assets.Scripts.GameLogic.ScreenEffectsSystem;
using Assets.Scripts.GameLogic.ScreenEffectsSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.views;
using Assets.Scripts.Utils.Analytics.Data;
using AllaVex.Engine.UI.GamePanel;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using System;
using UnityEngine.UI;

namespace Assets.Scripts.GameLogic.HintsSystem
{
    public class HintViewYouNeedElectricity : HintView
    {
        public override HintType HintType
        {
            get { return HintType.YouNeedElectricity; }
        }

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);

            TutorialActionShowPanel actionOpenBuildingsShopPanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            actionOpenBuildingsShopPanel.TargetPanelType = typeof(BuildingsShopPanelView);
            actionOpenBuildingsShopPanel.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                TutorialViewSharedControls.BuildBuildingsButton.gameObject, true, this, VeilParams.GetVeilParamWithOffsets(CameraZoomValue, CameraZoomValue, CameraZoomValue, CameraZoomValue));
            actionOpenBuildingsShopPanel.IsLookerCollidersActive = false;
            actionOpenBuildingsShopPanel.PermittedPanelType = typeof(BuildingsShopPanelView);
            // The energy tab is activated when the step activates, not when the hint starts, so
            // the shop opens on that category.
            actionOpenBuildingsShopPanel.OnActivate = () =>
            {
                TutorialViewSharedControls.BuildingsShopPanelView.ActivateTab(BuildingsCategories.Energy);
            };

            // The listener is added on every matching hint start and removes itself on the first
            // click, so each start hides the arrow at most once through it.
            TutorialViewSharedControls.BuildBuildingsButton.onClick.AddListener(OnOpenShopButtonClick);
            ActionsToDoList.Add(actionOpenBuildingsShopPanel);


            TutorialActionBuildingBuildStarted actionBuildBuilding = jInjectionBinder.GetInstance<TutorialActionBuildingBuildStarted>();
            actionBuildBuilding.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                null,
                false, this, VeilParams.Default);
            // The two type IDs, 134 and 62, are both put into MapObjectTypesNeedToBuild for the
            // build-started step.
            actionBuildBuilding.MapObjectTypesNeedToBuild.Add(new Id_IMapObjectType(134));
            actionBuildBuilding.MapObjectTypesNeedToBuild.Add(new Id_IMapObjectType(62));
            ActionsToDoList.Add(actionBuildBuilding);


            ActionCompletedCallback();
        }


        /// <summary>
        /// Unsubscribing first keeps later clicks on the button from hiding the arrow or replic
        /// again.
        /// </summary>
        private void OnOpenShopButtonClick()
        {
            TutorialViewSharedControls.BuildBuildingsButton.onClick.RemoveListener(OnOpenShopButtonClick);
            TutorialViewSharedControls.TutorialLookAtControllerOverlay.UpdateArrow(EArrowMode.Invisible);
            TutorialViewSharedControls.ReplicsController.HideReplic();
        }
    }
}
