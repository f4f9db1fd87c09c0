/*
 * Base StrangeIoC command for one tutorial step. It skips steps already passed; otherwise it stays
 * retained after Execute and announces the step with its completion callback. On completion it
 * records the step and releases itself.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.Assertions;

namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    public abstract class StepCommandBase : Command
    {
        [Inject] public SignalOnTutorialStepStarted jSignalOnTutorialStepStarted { get; set; }
        [Inject] public ITutorial jTutorial { get; set; }
        [Inject] public IDebug jDebug { get; set; }

        public abstract StepType StepType { get; }

        public bool IsStepCompleted
        {
            // Compares enum values: if the current step's value is 5, steps with values 0–4 count
            // as completed and step 5 runs.
            get { return (int)StepType < (int)jTutorial.CurrentStep; }
        }

        public override void Execute()
        {
            if (IsStepCompleted)
            {
                return;
            }

            Retain();
            jDebug.Log("<color=cyan>Tutorial Step Command retain with type " + StepType + "</color>");
            jSignalOnTutorialStepStarted.Dispatch(StepType, OnStepComplete);
        }

        /// <summary>
        /// Overrides must call this base method so the step is recorded and the retained command is
        /// released.
        /// </summary>
        public virtual void OnStepComplete()
        {
            jTutorial.StepCompleted(StepType);
            jDebug.Log("<color=cyan>Tutorial Step Command release with type " + StepType + "</color>");
            Release();
        }
    }
}
