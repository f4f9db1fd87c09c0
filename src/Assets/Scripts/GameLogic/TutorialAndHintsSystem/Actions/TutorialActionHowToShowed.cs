/*
 * Completes a tutorial step when the how-to animation ends, using a one-shot subscription made in
 * Activate.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionHowToShowed : TutorialAction
    {
        [Inject] public SignalTutorialHowToAnimationEnded jSignalTutorialHowToAnimationEnded { get; set; }

        public override void Activate()
        {
            base.Activate();

            jSignalTutorialHowToAnimationEnded.AddOnce(OnHowToAnimationEnded);
        }

        private void OnHowToAnimationEnded()
        {
            DoCompleteAction();
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            // Removing the one-shot listener here means a step completed by other means does not
            // leave it pending.
            jSignalTutorialHowToAnimationEnded.RemoveListener(OnHowToAnimationEnded);
            base.DoCompleteAction(isCancel);
        }

    }
}
