/*
 * Completes a tutorial step when a pop-up of exactly TargetPanelType is hidden, or skips it if
 * TargetPanel is already not visible.
 */
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionWaitForPanelClose : TutorialAction
{
	[Inject]
	public SignalOnHidePopUpPanel SignalOnHidePopUpPanel { get; set; }

	public UIPanelView TargetPanel;
	public System.Type TargetPanelType;

	public override bool PreActivateIsCompletedCheck()
	{
		if (ParentFunc != null && ParentFunc())
			return true;

		// TargetPanel must be assigned. This check uses the instance, while the listener compares
		// types.
		if (!TargetPanel.Visible)
			return true;

		return false;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);

		SignalOnHidePopUpPanel.AddListener(OnHideTargetPanel);
	}

	private void OnHideTargetPanel(UIPanelView view)
	{
		// Hides of other panels are ignored, and the listener stays attached.
		if (view.GetType() == TargetPanelType)
		{
			SignalOnHidePopUpPanel.RemoveListener(OnHideTargetPanel);
			DoCompleteAction();
		}
	}
}
