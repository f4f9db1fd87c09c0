/*
 * Completes a tutorial step when a buy popup is shown. Activate subscribes OnShown to the
 * panel-shown signal, and OnShown reacts only to BuyPopupView panels. DoCompleteAction removes the
 * listener before passing to the base, so both completion and cancellation unsubscribe.
 */
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Popups;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionShowConfirmPopup : TutorialAction
    {
        [Inject]
        public SignalOnShownPanel jSignalOnShownPanel { get; set; }

        public override void Activate()
        {
            base.Activate();
        
            jSignalOnShownPanel.AddListener(OnShown);
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            jSignalOnShownPanel.RemoveListener(OnShown);
            base.DoCompleteAction(isCancel);
        }

        public void OnShown(UIPanelView panel)
        {
            if (panel is BuyPopupView)
                DoCompleteAction();
        }
    }
}
