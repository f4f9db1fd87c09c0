/*
 * Queues a step that fast-finishes construction: a sector wait, the fast-finish actions for the
 * Factory map object type with the camera on the bakery (farm) or factory (industrial) position,
 * and a 0.5 s wait. ActionCompletedCallback is called after all of these are queued.
 */
using System;
using Assets.Scripts.Engine.UI.Views.ShipmentPlatform;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.CornUtilities;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewQuestBuildingFast : TutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.Industrial_QuestBuildingFast && stepType != StepType.Farm_QuestBuildingFast) return;
            base.OnTutorialStepStarted(stepType, onComplete);

            var isIndustrial = (stepType == StepType.Industrial_QuestBuildingFast);


            AddWaitForTargetSectorIfNeedActions(!isIndustrial ? FarmBusinesSectorID : HeavyBusinesSectorID, true);

            // Both sectors pass MapObjectintTypes.Factory; only the camera target differs.
            AddFastFinishBuildindActions(MapObjectintTypes.Factory,
                !isIndustrial
                    ? TutorialViewSharedControls.BakeryCameraPos
                    : TutorialViewSharedControls.FactoryCameraPos);

            // Appended after the fast-finish actions, so it is the last action in this step's
            // queue.
            AddWaitForSecondsAction(0.5f);
            ActionCompletedCallback();
        }
    }
}
