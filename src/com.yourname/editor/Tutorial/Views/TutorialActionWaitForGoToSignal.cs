/*
 * Completes a tutorial step when the hint go-to button click signal is dispatched; only the parent
 * delegate can skip it up front.
 */
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionWaitForGoToSignal : TutorialAction
{
	[Inject]
	public SignalOnHintGoToButtonClicked jSignalOnHintGoToButtonClicked { get; set; }

	public override bool PreActivateIsCompletedCheck()
	{
		// Если угодно пропустить этот этап - необходимо в родителькой вьюхе указать делегат который возвратит TRUE
		if (ParentFunc != null && ParentFunc())
			return true;

		return false;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);

		// Removing first means a repeated Activate leaves a single subscription.
		jSignalOnHintGoToButtonClicked.RemoveListener(OnGoToButtonClicked);
		jSignalOnHintGoToButtonClicked.AddListener(OnGoToButtonClicked);
	}

	private void OnGoToButtonClicked()
	{
		// Detached first so that later clicks cannot complete the step again.
		jSignalOnHintGoToButtonClicked.RemoveListener(OnGoToButtonClicked);
		DoCompleteAction();
	}
}
