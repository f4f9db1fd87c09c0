/*
 * The hard tutorial's state and gates: its current step, whether it is done, and checks allowing a
 * road, building or tapped panel at that step.
 */
using System;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public interface IHardTutorial
    {
        bool IsTutorialCompleted { get; }

        StepType CurrentStep { get; }

        bool IsNeedToLockSwipe { get; set; }

        HardTutorialView CurrentTutorialView { get; set; }

        bool IsRoadApprovedByTutorial(Vector2F position);

        bool IsPanelShowApprovedByTutorial(MapObjectView tapped);

        bool IsBuildingApprovedByTutorial(Vector2F position);

        /// <summary>
        /// StepType's numbering lets this move CurrentStep on by one.
        /// </summary>
        void StepCompleted(StepType stepType);

        void JumpStep(StepType stepType, Action onJumped);
    }
}
