/*
 * Asks the player to connect a building to the general road through a plain tutorial action that
 * completes on its own road check. On activation it finds the hint's trouble building and moves
 * the camera there. If the building is already connected, the action completes at once. Otherwise
 * a road-connection signal listener completes it when that building's connection turns true.
 */
using Assets.LanraRa.UI.Core;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.Scripts.GameLogic.ReplicsSystem.impl;
using Assets.Scripts.GameLogic.ScreenEffectsSystem;
using Assets.Scripts.GameLogic.ScreenEffectsSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.views;
using Assets.Scripts.Utils.Analytics.Data;
using AllaVex.Engine.UI.GamePanel;
using AllaVex.GameLogic.BuildingSystem.City.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using System;

namespace Assets.Scripts.GameLogic.HintsSystem
{
    public class HintViewShouldConnectBuildingToMainRoad : HintView
    {
        [Inject]
        public ITutorial jTutorial { get; set; }

        public override HintType HintType
        {
            get { return HintType.ShouldConnectBuildingToMainRoad; }
        }

        /// <summary>
        /// The signal is injected and only subscribed to inside the action's activation callback.
        /// </summary>
        [Inject]
        public SignalOnBuildingRoadConnectionChanged jSignalOnBuildingRoadConnectionChanged { get; set; }


        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);

            TutorialAction actionBuildRoad = jInjectionBinder.GetInstance<TutorialAction>();
            actionBuildRoad.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                null,
                false, this);
            // Every step below depends on FindMapObjectByID finding the building; a null result
            // skips completion, the camera move and the subscription.
            actionBuildRoad.OnActivate = () =>
            {
                IMapObject mapObj = FindMapObjectByID(hint.TroubleBuildingID);
                if (mapObj == null)
                {
                    return;
                }

                // An already-connected building completes the action right away, and the camera
                // move and listener subscription still run afterwards.
                if (mapObj.IsConnectedToGeneralRoad)
                {
                    actionBuildRoad.DoCompleteAction(false);
                }

                actionBuildRoad.SetCamera(mapObj.MapPosition + mapObj.Dimensions, CameraZoomValue);
                // The match is by MapID value, so a signal from any other building, or from one
                // with a null MapID, is ignored.
                jSignalOnBuildingRoadConnectionChanged.AddListener(mapObject =>
                {
                    if (mapObject.MapID != null && mapObject.MapID.Value == mapObj.MapID.Value && mapObject.IsConnectedToGeneralRoad)
                    {
                        actionBuildRoad.DoCompleteAction(false);
                    }
                });
            };

            // [0] is read before this action is added, so ActionsToDoList must already contain an
            // entry from the base setup.
            ActionsToDoList[0].SetDependencyWithAction(actionBuildRoad.PreActivateIsCompletedCheck);
            ActionsToDoList.Add(actionBuildRoad);
            ActionCompletedCallback();
        }
    }
}
