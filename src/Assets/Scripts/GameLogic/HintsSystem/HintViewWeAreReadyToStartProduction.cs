/*
 * Prompts the player to start production at the hint's trouble building, using one
 * factory-production tutorial action. The action's TargetBuilding is set from TroubleBuildingID,
 * and on activation the camera moves to that building if it exists. The first existing list entry
 * is made to depend on the action before the action is appended and ActionCompletedCallback runs.
 */
using Assets.LanraRa.UI.Core;
using Assets.Scripts.GameLogic.ReplicsSystem.impl;
using Assets.Scripts.GameLogic.ScreenEffectsSystem;
using Assets.Scripts.GameLogic.ScreenEffectsSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.views;
using Assets.Scripts.Utils.Analytics.Data;
using AllaVex.Engine.UI.GamePanel;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.ProductionSystem.Api;
using System;

namespace Assets.Scripts.GameLogic.HintsSystem
{
    public class HintViewWeAreReadyToStartProduction : HintView
    {
        public override HintType HintType
        {
            get { return HintType.WeAreReadyToStartProduction; }
        }
        
        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);

            TutorialActionStartFactoryProduction actionStartProduction = jInjectionBinder.GetInstance<TutorialActionStartFactoryProduction>();
            actionStartProduction.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                null, false, this);
            // The lookup happens at activation, and a missing building just skips the camera move.
            actionStartProduction.OnActivate = () =>
            {
                IMapObject troubleBuildingMapObject = FindMapObjectByID(hint.TroubleBuildingID);
                if (troubleBuildingMapObject == null)
                {
                    return;
                }
                actionStartProduction.SetCamera(troubleBuildingMapObject.MapPosition + troubleBuildingMapObject.Dimensions, CameraZoomValue);
            };
            // The same ID drives both the camera target and the building whose production the
            // action watches.
            actionStartProduction.TargetBuilding = hint.TroubleBuildingID;
            // [0] is read before the add, so the list must already hold an entry from the base
            // setup.
            ActionsToDoList[0].SetDependencyWithAction(actionStartProduction.PreActivateIsCompletedCheck);
            ActionsToDoList.Add(actionStartProduction);
            ActionCompletedCallback();
        }
    }
}
