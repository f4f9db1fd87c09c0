/*
 * A tutorial step that finishes on the first click of an order plane; its pre-check only defers to
 * the parent check.
 */
using Assets.Scripts.Engine.UI.Views.OrderDeskPanel;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionChooseOrder : TutorialAction
{
    [Inject]
    public SignalTutorialOnOrderPlaneClicked jSignalTutorialOnOrderPlaneClicked { get; set; }

    public OrderDeskPanelView OrderDeskPanelView;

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
        // AddOnce detaches the handler after its first call, so a single click completes the step
        // once.
        jSignalTutorialOnOrderPlaneClicked.AddOnce(OnOrderClicked);
    }

    private void OnOrderClicked()
    {
        DoCompleteAction();
    }
}
