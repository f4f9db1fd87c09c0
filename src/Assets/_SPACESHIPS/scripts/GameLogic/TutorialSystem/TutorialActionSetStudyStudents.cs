/*
 * Completes a tutorial step when the student count reported by the set-students signal equals
 * CountStudentsToStudy. It is skipped only when the parent condition returns true.
 */
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.Resources.Scripts.Engine.UI.Core.Mediators.GUI.Tutorial;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using UnityEngine;

public class TutorialActionSetStudyStudents : TutorialAction
{
    [Inject] public SignalTutorialOnSetNewStudentsCount jSignalTutorialOnSetNewStudentsCount { get; set; }

    /// <summary>
    /// An exact count is required: with 5, a signal carrying 4 or 6 is ignored and the step keeps
    /// listening.
    /// </summary>
    public int CountStudentsToStudy;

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
        // Removing and then adding keeps one subscription across repeated activations.
        jSignalTutorialOnSetNewStudentsCount.RemoveListener(OnSetNewStudentsCount);
        jSignalTutorialOnSetNewStudentsCount.AddListener(OnSetNewStudentsCount);
    }

    void OnSetNewStudentsCount(int count)
    {
        if (CountStudentsToStudy == count)
        {
            DoCompleteAction();
        }
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalTutorialOnSetNewStudentsCount.RemoveListener(OnSetNewStudentsCount);
        base.DoCompleteAction(isCancel);
    }
}
