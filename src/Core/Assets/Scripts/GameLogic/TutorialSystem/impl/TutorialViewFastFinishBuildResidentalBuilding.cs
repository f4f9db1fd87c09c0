/*
 * Runs the step that fast-finishes the residential building. It queues a half-second wait that
 * moves the camera to the residential position, then the fast-finish actions for the DwellingHouse
 * type with the TUTORIAL_CITY_5 replic, then a closing one-second wait, and finally calls
 * ActionCompletedCallback.
 */
using System;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

public class TutorialViewFastFinishBuildResidentalBuilding : TutorialView
{
    public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
    {
        if (stepType != StepType.FastFinishBuildResidentalBuilding)
        {
            return;
        }

        base.OnTutorialStepStarted(stepType, onComplete);
        AddWaitForSecondsAction(0.5f).SetCamera(TutorialViewSharedControls.ResidentialBuildingCameraPos);
        AddFastFinishBuildindActions(MapObjectintTypes.DwellingHouse, TutorialViewSharedControls.ResidentialBuildingCameraPos, true, true, "TUTORIAL_CITY_5", ReplicCharacter.Girl, ReplicPosition.Left);
        AddWaitForSecondsAction(1f);
        ActionCompletedCallback();
    }
}
