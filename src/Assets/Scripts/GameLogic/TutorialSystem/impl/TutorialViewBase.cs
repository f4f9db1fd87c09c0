/*
 * Runs a tutorial step as a list of TutorialAction objects carried out one at a time. BaseInit
 * empties the list and resets the index, queuing a wait for the loading clouds first when the
 * loader is visible. Each action reports back through ActionCompletedCallback, which checks
 * overall completion, advances CurrentAction and starts the next action on a coroutine behind a
 * full-screen blocker. HideAllElements and CancelTutorialView take down the shared overlay
 * controls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.GameManager.Models.api;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using UnityEngine;

public abstract class TutorialViewBase : strange.extensions.mediation.impl.View
{
    #region Dependencies

    [Inject]
    public IInjectionBinder jInjectionBinder { get; set; }
    
    [Inject]
    public IGameManager jGameManager { get; set; }

    #endregion

    #region View References

    [Inject(ContextKeys.CONTEXT_VIEW)]
    public GameObject ContextGameObject { get; set; }

    #endregion

    #region Public Values
    
    public TutorialViewSharedControls TutorialViewSharedControls;

    #endregion

    #region Private Values

    /// <summary>
    /// CurrentAction is -1 after BaseInit, so the first ActionCompletedCallback moves to index 0.
    /// Example: with three actions, successive calls move it to 0, 1 and 2; a fourth call reaches 3
    /// and activates nothing.
    /// </summary>
    protected List<TutorialAction> ActionsToDoList { get; set; }
    protected int CurrentAction { get; set; }

    #endregion


    /// <summary>
    /// Hides every look-at controller and shows the blocker before the next action starts, so no
    /// input lands between steps. The dialogue line is updated at once, while the action itself
    /// activates from the coroutine.
    /// </summary>
    public virtual void ActionCompletedCallback()
    {
        AllActionsCompletedCheck();
        CurrentAction++;
        if (CurrentAction < ActionsToDoList.Count)
        {
            var nextAction = ActionsToDoList[CurrentAction];
            TutorialViewSharedControls.TutorialLookAtControllerOverlay.Hide();
            TutorialViewSharedControls.TutorialLookAtControllerWorldSpace.Hide();
            TutorialViewSharedControls.TutorialLookAtMapObject.Hide();
            TutorialViewSharedControls.FullBlockerGUI.GetComponent<UIPanelView>().Show();
            var monobeh = ContextGameObject.GetComponent<MonoBehaviour>();
            // WaitForSeconds(0) still yields, so activation happens on a later frame, after this
            // method returns.
            monobeh.StartCoroutine(MakeActivation(0, nextAction));
            if (nextAction.IsReplicEnable)
            {
                TutorialViewSharedControls.ReplicsController.SaySomeText(nextAction.CharacterToShow,
                    nextAction.ReplicText, nextAction.ReplicPosition, nextAction.CharacterExpression, nextAction.HasReplicDarkness);
            }
            else
            {
                TutorialViewSharedControls.ReplicsController.HideReplic();
            }
        }
    }

    public IEnumerator MakeActivation(float time, TutorialAction tutorialAction)
    {
        yield return new WaitForSeconds(time);
        TutorialViewSharedControls.FullBlockerGUI.GetComponent<UIPanelView>().Hide();
        // An action that is already satisfied is completed without being shown.
        if (tutorialAction.PreActivateIsCompletedCheck())
        {
            tutorialAction.DoCompleteAction(false);
        }
        else
        {
            tutorialAction.Activate(TutorialViewSharedControls.FullBlockerGUI.gameObject);
        }
    }

    protected abstract void AllActionsCompletedCheck();

    protected virtual void HideAllElements()
    {
        TutorialViewSharedControls.FullBlockerGUI.GetComponent<UIPanelView>().Hide();
        TutorialViewSharedControls.BuyPopupView.OnCancelPressed();
        TutorialViewSharedControls.ReplicsController.HideReplic();
        TutorialViewSharedControls.TutorialLookAtControllerOverlay.Hide();
        TutorialViewSharedControls.TutorialLookAtControllerWorldSpace.Hide();
        TutorialViewSharedControls.TutorialLookAtMapObject.Hide();
    }

    protected bool IsAllActionsCompleted()
    {
        // Enumerable.All returns true for an empty list, so a step with no actions counts as
        // complete.
        return ActionsToDoList.All(actionToDo => actionToDo.IsCompleted);
    }

    protected virtual void CancelTutorialView()
    {
        for (var i = 0; i < ActionsToDoList.Count; i++)
        {
            // Each action is emptied and its slot set to null before the list is cleared.
            ActionsToDoList[i].Empty();
            ActionsToDoList[i] = null;
        }
        ActionsToDoList.Clear();
        HideAllElements();
    }

    protected virtual void BaseInit()
    {
        CurrentAction = -1;
        if (ActionsToDoList == null)
        {
            ActionsToDoList = new List<TutorialAction>();
        }
        if (ActionsToDoList.Count != 0)
        {
            ActionsToDoList.Clear();
        }

        // When the loader panel is visible, a wait for the cloud animation becomes the first
        // action.
        if (TutorialViewSharedControls.LoaderPanel.Visible)
        {
            var waitCloudsAction = jInjectionBinder.GetInstance<TutorialActionWaitForClouds>();
            waitCloudsAction.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, view: this);
            waitCloudsAction.LoaderPanelView = TutorialViewSharedControls.LoaderPanel;
            waitCloudsAction.CloudAnimation = TutorialViewSharedControls.CloudAnimation;
            // The lambda scans the list when the action activates, after the subclass has appended
            // its steps, and uses the camera target of the first action that has a camera set. If
            // none has one, it falls back to a fixed position.
            waitCloudsAction.OnActivate = () =>
            {
                foreach (var tutorialAction in ActionsToDoList)
                {
                    if (tutorialAction.IsCameraSet)
                    {
                        waitCloudsAction.SetCamera(tutorialAction.TargetCameraPos, 1, 100);
                        return;
                    }
                }
                waitCloudsAction.SetCamera(new Vector2F(10, 16), 0.5f, maxRange: 100);
            };
            ActionsToDoList.Add(waitCloudsAction);
        }
    }
}
