/*
 * Completes a tutorial step on the next sub-sector unlock. Activate removes and then re-adds
 * OnSubSectorUnlocked so a repeated activation keeps one subscription. DoCompleteAction
 * unsubscribes before passing to the base, so both completion and cancellation stop listening.
 */
using AllaVex.GameLogic.Common.Controllers.Signals;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionUnlockSubSector : TutorialAction
    {

        [Inject]
        public SignalOnSubSectorUnlocked jSignalOnSubSectorUnlocked { get; set; }

        public override void Activate()
        {
            base.Activate();
            jSignalOnSubSectorUnlocked.RemoveListener(OnSubSectorUnlocked);
            jSignalOnSubSectorUnlocked.AddListener(OnSubSectorUnlocked);
        }

        void OnSubSectorUnlocked()
        {
            DoCompleteAction();
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            jSignalOnSubSectorUnlocked.RemoveListener(OnSubSectorUnlocked);
            base.DoCompleteAction(isCancel);
        }
    }
}
