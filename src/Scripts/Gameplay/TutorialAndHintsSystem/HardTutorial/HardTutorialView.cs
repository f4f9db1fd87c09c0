/*
 * Base for step views. On a step-started signal the view registers itself as HardTutorial's
 * current view, re-initializes and stores the completion callback. When all actions are done it
 * hides its elements and invokes that callback.
 */
using System;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public abstract class HardTutorialView : TutorialViewBase
    {
        protected Action OnComplete;

        [Inject]
        public SignalOnTutorialStepStarted jSignalOnTutorialStepStarted { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            // Removing the listener first keeps a repeated PostConstruct from subscribing twice.
            jSignalOnTutorialStepStarted.RemoveListener(OnTutorialStepStarted);
            jSignalOnTutorialStepStarted.AddListener(OnTutorialStepStarted);
        }

        public virtual void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            jHardTutorial.CurrentTutorialView = this;
            BaseInit();
            OnComplete = onComplete;
        }

        protected override void AllActionsCompletedCheck()
        {
            if (IsAllActionsCompleted())
            {
                HideAllElements();
                OnComplete();
            }
        }
    }
}
