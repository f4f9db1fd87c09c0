/*
 * Prompts the player to watch a video through one tutorial action that tracks the assigned
 * CinemaPanelView. When the action activates, the camera moves to the hint's trouble building, but
 * only if the panel reports that video is enabled and the building can be found. The action is
 * appended to ActionsToDoList, the first entry is made to depend on its pre-activation check, and
 * ActionCompletedCallback runs last.
 */
using Assets.LanraRa.UI.Core;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.Scripts.GameLogic.GameplayEvents;
using Assets.Scripts.GameLogic.GameplayEvents.Models.impl;
using Assets.Scripts.GameLogic.ReplicsSystem.impl;
using Assets.Scripts.GameLogic.ScreenEffectsSystem;
using Assets.Scripts.GameLogic.TutorialSystem;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.views;
using Assets.Scripts.Utils.Analytics.Api;
using Assets.Scripts.Utils.Analytics.Data;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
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
    public class HintViewLetsWatchVideos : HintView
    {
        /// <summary>
        /// This is handed to the watch action and also read in its activation callback, so it has
        /// to be assigned for the hint to work.
        /// </summary>
        public CinemaPanelView CinemaPanelView;

        public override HintType HintType
        {
            get { return HintType.LetsWatchVideos; }
        }

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);

            TutorialActionVideoWatched actionWatchVideo = jInjectionBinder.GetInstance<TutorialActionVideoWatched>();
            actionWatchVideo.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, false, this);
            actionWatchVideo.CinemaPanelView = CinemaPanelView;
            // The building lookup and the VideoStatus test happen at activation time, so they
            // reflect state then, not when the hint started.
            actionWatchVideo.OnActivate = () =>
            {
                // Any status other than VideoEnabled leaves the camera alone.
                if (CinemaPanelView.VideoStatus != VideoStatus.VideoEnabled)
                {
                    return;
                }
                // A missing building also leaves the camera alone; in both cases the action itself
                // stays queued.
                IMapObject troubleBuildingMapObject = FindMapObjectByID(hint.TroubleBuildingID);
                if (troubleBuildingMapObject == null)
                {
                    return;
                }
                actionWatchVideo.SetCamera(troubleBuildingMapObject.MapPosition + troubleBuildingMapObject.Dimensions, CameraZoomValue);
            };
            ActionsToDoList.Add(actionWatchVideo);
            // The add comes first, so the list has at least one entry before [0] is read.
            ActionsToDoList[0].SetDependencyWithAction(actionWatchVideo.PreActivateIsCompletedCheck);
            ActionCompletedCallback();
        }
    }
}
