/*
 * Completes a tutorial step once every UI panel is closed. The pre-check returns the UI manager's
 * closed state. Otherwise Activate listens for panels being hidden, and each hide checks again
 * whether all panels are now closed, removing the listener on the first check that passes.
 */
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionWaitForAllPanelsClosed : TutorialAction
    {
        [Inject]
        public SignalOnHidePanel SignalOnHidePanel { get; set; }
        [Inject]
        public IUIManager jUIManager { get; set; }
    
        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc())
                return true;
            else
                return jUIManager.IsAllPanelsClosed;
        }

        public override void Activate()
        {
            base.Activate();
        
            SignalOnHidePanel.AddListener(OnHideTargetPanel);
        }

        void OnHideTargetPanel(UIPanelView view)
        {
            if (jUIManager.IsAllPanelsClosed)
            {
                SignalOnHidePanel.RemoveListener(OnHideTargetPanel);
                DoCompleteAction();
            }
        }
    }
}
