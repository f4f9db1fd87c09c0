/*
 * Leads the player to the warehouse panel through a single panel-opening tutorial action anchored
 * on WarehouseButton. The action targets WarehouseView, marks it as the permitted panel, and
 * disables looker colliders. Once the action is queued, ActionCompletedCallback is invoked to
 * proceed.
 */
using Assets.LanraRa.UI.Core;
using Assets.Scripts.Engine.UI.Views.Warehouse;
using Assets.Scripts.GameLogic.GameplayEvents;
using Assets.Scripts.GameLogic.GameplayEvents.Models.impl;
using Assets.Scripts.GameLogic.ReplicsSystem.impl;
using Assets.Scripts.GameLogic.ScreenEffectsSystem;
using Assets.Scripts.GameLogic.TutorialSystem;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.views;
using Assets.Scripts.Utils.Analytics.Api;
using Assets.Scripts.Utils.Analytics.Data;
using AllaVex.Engine.UI.GamePanel.Widgets;
using AllaVex.Game.Level;
using AllaVex.Engine.Services.Proxy;
using AllaVex.GameLogic.Boosting.TemporaryObject;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using System;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.ProductionSystem.Api;
using AllaVex.Engine.UI.Views;
using AllaVex.GameLogic.Environment;
using UnityEngine;
using Zenject;
using AllaVex.Game.Location.MapObject.Views;
using AllaVex.Game.Services;
using UnityEngine.UI;

namespace Assets.Scripts.GameLogic.HintsSystem
{
    public class HintViewIncreaseWarehouse : HintView
    {
        /// <summary>
        /// WarehouseButton must be assigned, because OnHintStarted reads its gameObject with no
        /// null check.
        /// </summary>
        public Button WarehouseButton;

        public override HintType HintType
        {
            get
            {
                return HintType.IncreaseWarehouse;
            }
        }

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);


            TutorialActionShowPanel actionExpandWarehouse = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            actionExpandWarehouse.TargetPanelType = typeof(WarehouseView);
            // The veil offsets all use CameraZoomValue, so the same margin applies on each of the
            // four sides.
            actionExpandWarehouse.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                WarehouseButton.gameObject, true, this, VeilParams.GetVeilParamWithOffsets(CameraZoomValue, CameraZoomValue, CameraZoomValue, CameraZoomValue));
            // With looker colliders off and WarehouseView as both the target and the permitted
            // type, the step is aimed at the warehouse panel alone.
            actionExpandWarehouse.IsLookerCollidersActive = false;
            actionExpandWarehouse.PermittedPanelType = typeof(WarehouseView);
            ActionsToDoList.Add(actionExpandWarehouse);
            ActionCompletedCallback();
        }
    }
}
