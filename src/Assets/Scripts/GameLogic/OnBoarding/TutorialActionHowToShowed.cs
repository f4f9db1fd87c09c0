/*
 * A tutorial step that finishes when the how-to animation ends; its pre-check only defers to the
 * parent check.
 */
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionHowToShowed : TutorialAction
{
    [Inject]
    public SignalTutorialHowToAnimationEnded jSignalTutorialHowToAnimationEnded { get; set; }
    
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
        // AddOnce detaches the handler after one call. DoCompleteAction also removes it, so
        // completing by another route leaves no handler behind.
        jSignalTutorialHowToAnimationEnded.AddOnce(OnHowToAnimationEnded);
    }

    private void OnHowToAnimationEnded()
    {
        DoCompleteAction();
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalTutorialHowToAnimationEnded.RemoveListener(OnHowToAnimationEnded);
        base.DoCompleteAction(isCancel);
    }
}
