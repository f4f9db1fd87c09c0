/*
 * A tutorial message step that closes on a ground tap, a UI tap on the full tutorial blocker, a
 * click on the blocker's button, or a timeout of 10. Activate subscribes both tap signals. For
 * tutorial or soft-tutorial parent views, it also shows the blocker panel, hooks the blocker's
 * button and starts the timeout. DoCompleteAction cancels the timer, unhooks the button, hides the
 * blocker and removes the tap listeners before calling the base.
 */
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine;
using Assets.Scripts.GameLogic.SoftTutorial;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;

public class TutorialActionMessage : TutorialAction
{
    [Inject]
    public SignalOnGroundTap jSignalOnGroundTap { get; set; }

    [Inject]
    public SignalOnUiTap jSignalOnUiTap { get; set; }
    
    private ITimer _currentTimer;
    private Button _cachedFullGUIBlockerButton;

    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }
        return false;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        jSignalOnGroundTap.AddListener(OnTapInput);
        jSignalOnUiTap.AddListener(OnTapInputUI);
        // Only these two parent view types get the blocker, the button hook and the timeout. For
        // other views, the step ends only through the tap signals.
        if (ParentView is TutorialView || ParentView is SoftTutorialView)
        {
            ((Component) (FullGUIBlocker)).GetComponent<UIPanelView>().Show();

            _cachedFullGUIBlockerButton = ((Component) (FullGUIBlocker)).GetComponent<Button>();
            _cachedFullGUIBlockerButton.onClick.AddListener(OnTapInput);
            // Cancels any timer left from an earlier activation, so only one timeout can complete
            // the step.
            if(_currentTimer!=null)
                _currentTimer.CancelTimeout();
            // The callback clears _currentTimer before completing, so DoCompleteAction does not
            // cancel a timer that has already fired.
            _currentTimer = jTimerManager.SetTimeout(10f, (() =>
            {
                if(_currentTimer!=null)
                    _currentTimer.CancelTimeout();
                _currentTimer = null;
                DoCompleteAction();
            }), true);
        }
    }

    public void OnTapInput()
    {
        DoCompleteAction();
    }

    public void OnTapInputUI(object o)
    {
        // Every UI tap arrives here; only a tap on an object with a TutorialFullUIBlocker
        // component completes the step.
        GameObject obj = o as GameObject;
        if (obj != null && obj.GetComponent<TutorialFullUIBlocker>() != null)
            DoCompleteAction();
    }
    
    public override void DoCompleteAction(bool isCancel = false)
    {
        if(_currentTimer!=null)
            _currentTimer.CancelTimeout();
        _currentTimer = null;
        if(_cachedFullGUIBlockerButton!=null)
            _cachedFullGUIBlockerButton.onClick.RemoveListener(OnTapInput);
        ((Component) (FullGUIBlocker)).GetComponent<UIPanelView>().Hide();
        RemoveListeners();
        base.DoCompleteAction(isCancel);
    }

    public void RemoveListeners()
    {
        jSignalOnGroundTap.RemoveListener(OnTapInput);
        jSignalOnUiTap.RemoveListener(OnTapInputUI);
    }
}
