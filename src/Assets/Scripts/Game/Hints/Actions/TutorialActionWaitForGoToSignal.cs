/*
 * Completes a tutorial step when the hint's go-to button is clicked; the listener lives only from
 * activation until that first click.
 */
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
	public class TutorialActionWaitForGoToSignal : TutorialAction
	{
        [Inject] public SignalOnHintGoToButtonClicked jSignalOnHintGoToButtonClicked { get; set; }

        public override void Activate()
        {
            base.Activate();

            // Removing before adding keeps a repeated Activate from registering the handler twice.
            jSignalOnHintGoToButtonClicked.RemoveListener(OnGoToButtonClicked);
            jSignalOnHintGoToButtonClicked.AddListener(OnGoToButtonClicked);
        }

        private void OnGoToButtonClicked ()
        {
            // Unsubscribing first means later clicks cannot complete the step again.
            jSignalOnHintGoToButtonClicked.RemoveListener(OnGoToButtonClicked);
            DoCompleteAction(false);
        }
    }
}
