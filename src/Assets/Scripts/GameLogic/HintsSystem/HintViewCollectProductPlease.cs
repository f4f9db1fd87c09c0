/*
 * Points the player at a building whose products are ready to be shipped, using one
 * factory-shipping tutorial action. The hint's TroubleBuildingID serves two purposes: it tells the
 * action which building holds the products, and it lets the camera be aimed at that building when
 * the action activates. The new action is appended after any entries already in ActionsToDoList,
 * and the first entry is made to depend on its pre-activation check.
 */
using Assets.LanraRa.UI.Core;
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

namespace Assets.Scripts.GameLogic.HintsSystem
{
    public class HintViewCollectProductPlease : HintView
    {
        public override HintType HintType
        {
            get
            {
                return HintType.CollectProductPlease;
            }
        }

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            // A mismatched hint returns early, so no base setup or action is created for it.
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);

            TutorialActionShipProductFromFactory actionShip = jInjectionBinder.GetInstance<TutorialActionShipProductFromFactory>();
            actionShip.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, false, this);
            // The building is looked up only when the action activates, not here, so the camera
            // targets whatever map object carries that ID at that moment.
            actionShip.OnActivate = () =>
            {
                IMapObject troubleBuildingMapObject = FindMapObjectByID(hint.TroubleBuildingID);
                // When no map object has that ID, the camera stays where it is and the action
                // remains queued.
                if (troubleBuildingMapObject == null)
                {
                    return;
                }
                // The camera aims at map position plus dimensions; for example, position 10 with
                // size 2 on an axis gives 12.
                actionShip.SetCamera(troubleBuildingMapObject.MapPosition + troubleBuildingMapObject.Dimensions, CameraZoomValue);
            };
            actionShip.BuildingWithReadyProducts = hint.TroubleBuildingID;
            // The guard skips the dependency when the list is empty, because indexing [0] would
            // then throw.
            if (ActionsToDoList.Count > 0)
            {
                ActionsToDoList[0].SetDependencyWithAction(actionShip.PreActivateIsCompletedCheck);
            }
            ActionsToDoList.Add(actionShip);
            // This runs after the shipping action is queued, so the callback sees the complete
            // list.
            ActionCompletedCallback();
        }
    }
}
