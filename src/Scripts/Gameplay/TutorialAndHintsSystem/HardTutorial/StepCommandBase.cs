/*
 * Base command for one tutorial step. It ignores steps already passed; otherwise it dispatches
 * step-started with OnStepComplete as the callback, which advances the tutorial.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
	public abstract class StepCommandBase : Command
	{
		[Inject]
		public SignalOnTutorialStepStarted jSignalOnTutorialStepStarted { get; set; }

		[Inject]
		public IHardTutorial jHardTutorial { get; set; }

		[Inject]
		public IDebug jDebug { get; set; }

		public abstract StepType StepType { get; }


		/// <summary>
		/// Only steps below the current one count as done, so a command for the current step or a
		/// later one still runs.
		/// </summary>
		public bool IsStepCompleted
		{
			get { return StepType < jHardTutorial.CurrentStep; }
		}

		public override void Execute()
		{
			if(IsStepCompleted)
			{
				return;
			}

			// Retain keeps the command alive until Release in OnStepComplete.
			Retain();
			jDebug.Log("<color=cyan>HardTutorial: Step Command retain with type " + StepType + "</color>", true);
			jSignalOnTutorialStepStarted.Dispatch(StepType, OnStepComplete);
		}

		public virtual void OnStepComplete()
		{
			jHardTutorial.StepCompleted(StepType);
			Release();
		}
	}
}
