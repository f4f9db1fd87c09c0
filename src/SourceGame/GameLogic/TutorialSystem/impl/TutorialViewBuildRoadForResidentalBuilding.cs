/*
 * Runs the step in which the player builds a road to the new residential building. After a replic
 * and a road how-to screen, it guides presses on the two road buttons. It then highlights the road
 * tiles listed by jTutorial.BuildRoadForResidentalPositions and queues the road-build action for
 * type 56. Both button presses are made dependent on that build action's pre-activation check.
 */
using System;
using AllaVex.Engine.UI.UIAnimations;
using Assets.LanraRa.UI.Core.Views;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers;
using strange.extensions.signal.impl;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.SharedViewComponents.UpgradeBuilding;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.Engine.UI.Extensions.TilePlacement;
using UnityEngine.EventSystems;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewBuildRoadForResidentalBuilding : TutorialView
    {
        /// <summary>
        /// Serialized scene references: the two road buttons to press, the highlight object for the
        /// target tiles, and the next button of the how-to screen.
        /// </summary>
        [SerializeField]
        Button RoadButton;
        [SerializeField]
        Button RoadButtonAdd;
        [SerializeField]
        GameObject PlaceRoadHighlight;
        [SerializeField]
        Button NextButton;

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.BuildRoadForResidentalBuilding)
            {
                return;
            }

            base.OnTutorialStepStarted(stepType, onComplete);

            AddOnlyReplicAction("TUTORIAL_CITY_6", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Attention, true).SetCamera(TutorialViewSharedControls.ResidentialBuildingCameraPos);
            AddHowToShowAction(NextButton.gameObject, TutorialViewSharedControls.HowToController.ShowHowToRoad);
            var firstRoadButton = AddPressButtonAction(RoadButton, EArrowMode.TopLeft);
            var secondRoadButton = AddPressButtonAction(RoadButtonAdd, EArrowMode.TopLeft);
            // Only the first press moves the camera; the second keeps the residential view.
            firstRoadButton.SetCamera(TutorialViewSharedControls.ResidentialBuildingCameraPos);
            AddHighlightNeededRoadAction(PlaceRoadHighlight, jTutorial.BuildRoadForResidentalPositions);
            var buildRoadAction = AddBuildRoadForAction(56);
            // The dependencies are wired here because the press actions are queued before the
            // build action exists; PreActivateIsCompletedCheck is passed as a delegate, so it is
            // evaluated later, not when it is wired.
            firstRoadButton.SetDependencyWithAction(buildRoadAction.PreActivateIsCompletedCheck);
            secondRoadButton.SetDependencyWithAction(buildRoadAction.PreActivateIsCompletedCheck);
            ActionCompletedCallback();
        }
    }
}
