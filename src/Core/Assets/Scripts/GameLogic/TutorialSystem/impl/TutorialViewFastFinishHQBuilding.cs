/*
 * Runs the step that fast-finishes the headquarters build. It queues fast-finish actions for the
 * HeadQuarter type at the HQ camera position with an empty replic key, then a half-second wait,
 * and finally calls ActionCompletedCallback.
 */
using System;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

public class TutorialViewFastFinishHQBuilding : TutorialView
{
    public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
    {
        if (stepType != StepType.FastFinishHQBuilding)
        {
            return;
        }

        base.OnTutorialStepStarted(stepType, onComplete);
        AddFastFinishBuildindActions(MapObjectintTypes.HeadQuarter, TutorialViewSharedControls.HQCameraPos, false, false, string.Empty, ReplicCharacter.Girl, ReplicPosition.Left);
        AddWaitForSecondsAction(0.5f);
        ActionCompletedCallback();
    }
}
