/*
 * Completes a tutorial step when a panel of exactly TargetPanelType is shown. The pre-check treats
 * an already visible panel of that type as done; otherwise Activate subscribes OnShownPanel, and
 * DoCompleteAction unsubscribes it. Launching any hint also drops that subscription, as wired in
 * PostConstruct.
 */
using System;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionShowPanel : TutorialAction
    {
        [Inject]
        public SignalOnShownPanel jSignalOnShownPanel { get; set; }
        [Inject]
        public SignalLaunchHint jSignalLaunchHint { get; set; }
        public Type TargetPanelType;

        [PostConstruct]
        public void PostConstruct()
        {
            // Runs once after injection and stays subscribed for the object's life; after any hint
            // launches, a shown panel no longer completes this step until Activate subscribes
            // again.
            jSignalLaunchHint.AddListener((signal, arg2) => jSignalOnShownPanel.RemoveListener(OnShownPanel));
        }
        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc())
                return true;
        
            var panelView = UIManager.GetPanel(TargetPanelType);
            return panelView != null && panelView.Visible;
        }

        public override void Activate()
        {
            base.Activate();
        
            // Removing first keeps a repeated Activate from adding a second subscription.
            jSignalOnShownPanel.RemoveListener(OnShownPanel);
            jSignalOnShownPanel.AddListener(OnShownPanel);
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            jSignalOnShownPanel.RemoveListener(OnShownPanel);
            base.DoCompleteAction(isCancel);
        }

        void OnShownPanel(UIPanelView obj)
        {
            // Exact type equality, so a subclass of the target panel does not count.
            if (obj.GetType() == TargetPanelType)
                DoCompleteAction();
        }
    }
}
