/*
 * Prompts the player to open the buildings shop, using a single panel-opening tutorial action
 * anchored on the shared BuildBuildingsButton. The shop view is both the target panel and the
 * permitted panel. After the action is queued, the first list entry is made to depend on its
 * pre-activation check, and the sequence continues through ActionCompletedCallback.
 */
using Assets.LanraRa.UI.Core;
using Assets.LanraRa.UI.Implemented.Screens;
using Assets.Scripts.GameLogic.ReplicsSystem.impl;
using Assets.Scripts.GameLogic.ScreenEffectsSystem;
using Assets.Scripts.GameLogic.ScreenEffectsSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.views;
using Assets.Scripts.Utils.Analytics.Data;
using AllaVex.Engine.UI.GamePanel;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.GameLogic.BuildingSystem.City.Api;
using System;

namespace Assets.Scripts.GameLogic.HintsSystem
{
    public class HintViewNewBuildingsAreAvailable : HintView
    {
        public override HintType HintType
        {
            get { return HintType.NewBuildingsAreAvailable; }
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
            // The shared controls must supply BuildBuildingsButton, since its gameObject is
            // dereferenced here; the veil uses CameraZoomValue as its offset on all four sides.
            actionOpenBuildingsShopPanel.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                TutorialViewSharedControls.BuildBuildingsButton.gameObject, true, this,
                VeilParams.GetVeilParamWithOffsets(CameraZoomValue, CameraZoomValue, CameraZoomValue, CameraZoomValue));
            actionOpenBuildingsShopPanel.IsLookerCollidersActive = false;
            actionOpenBuildingsShopPanel.PermittedPanelType = typeof(BuildingsShopPanelView);
            ActionsToDoList.Add(actionOpenBuildingsShopPanel);

            // Because the add happens first, [0] is never out of range; when the base queued
            // nothing, the action ends up depending on its own check.
            ActionsToDoList[0].SetDependencyWithAction(actionOpenBuildingsShopPanel.PreActivateIsCompletedCheck);
            ActionCompletedCallback();
        }
    }
}
