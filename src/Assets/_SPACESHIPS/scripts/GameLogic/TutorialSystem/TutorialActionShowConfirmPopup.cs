/*
 * Completes a tutorial step when a buy popup is shown. Activate listens to the popup-shown signal,
 * OnShown ignores every other panel type, and completion unsubscribes before the base class
 * finishes.
 */
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.Resources.Scripts.Engine.UI.Core.Mediators.GUI.Tutorial;
using UnityEngine;

public class TutorialActionShowConfirmPopup : TutorialAction
{
    [Inject] public SignalOnShownPopUpPanel jSignalOnShownPopUpPanel { get; set; }

    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null)
	        if (ParentFunc())
	            return true;

        return false;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        jSignalOnShownPopUpPanel.AddListener(OnShown);
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalOnShownPopUpPanel.RemoveListener(OnShown);
        base.DoCompleteAction(isCancel);
    }

    public void OnShown(UIPanelView panel)
    {
        // The is check also accepts subclasses of BuyPopupView, unlike an exact type comparison.
        if (panel is Assets.Scripts.Engine.UI.Views.Popups.BuyPopupView)
        {
            DoCompleteAction();
        }
    }
    
}
