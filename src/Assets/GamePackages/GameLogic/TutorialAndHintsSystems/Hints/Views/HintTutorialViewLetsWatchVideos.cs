/*
 * Builds a hint that leads the player to watch a video ad at the cinema building. One watch-video
 * step is queued, targeting the cinema's GameObject, and the first action depends on its
 * completion check. On activation the step either focuses the camera on the building and hides its
 * looker once the cinema panel opens, or, when no video ad is available, completes at once.
 */
using System;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using UnityEngine;
using ActionWatchVideo = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionVideoWatched;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using MO = AllaVex.GameLogic.BuildingSystem.MapObjects;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewLetsWatchVideos : HintTutorialView
    {
        [Inject]
        public SignalOnShownPanel jSignalOnShownPopUpPanel { get; set; }
        [Inject]
        public IAdsWrapper jAdsWrapper { get; set; }

        public CinemaPanelView CinemaPanelView;

        private IHint _hint;

        public override HintType HintType => HintType.LetsWatchVideos;


        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
                return;

            _hint = hint;

            base.OnHintStarted(hint, onComplete);

            var actionWatchVideo = jInjectionBinder.GetInstance<ActionWatchVideo>();
            // FindCinema runs when the step needs its target, reading _hint, which is set before
            // the base call.
            actionWatchVideo.Init(FindCinema, veilParams: null);

            actionWatchVideo.OnActivate += () =>
            {
                // Availability is checked on activation, not when the hint starts, so it reflects
                // the ad state at that moment.
                if (jAdsWrapper.IsVideoAdAvailable)
                {
                    MO.Api.IMapObject cinemaParamers = FindMapObjectByID(hint.TroubleBuildingID);
                    if (cinemaParamers != null)
                    {
                        actionWatchVideo.SetCamera(GetCorrectPosition(cinemaParamers), CameraZoomValue);
                    }

                    actionWatchVideo.IsLookerCollidersActive = false;

                    jSignalOnShownPopUpPanel.AddListener(view =>
                    {
                        if (view is CinemaPanelView)
                            actionWatchVideo.HideLooker();
                    });
                }
                else
                {
                    // With no ad to show, the step is completed immediately instead of waiting on
                    // a video that cannot play.
                    actionWatchVideo.DoCompleteAction();
                }
            };
            ActionsToDoList.Add(actionWatchVideo);

            ActionsToDoList[0].SetDependencyWithAction(actionWatchVideo.PreActivateIsCompletedCheck);

            ActionCompletedCallback();
        }

        GameObject FindCinema()
        {
            var mapView = jGameManager.GetMapView(_hint.TargetSector);
            return mapView.GetMapObjectById(_hint.TroubleBuildingID).gameObject;
        }
    }
}
