/*
 * Completes a tutorial step after Seconds have passed on an injected timer manager, unless the
 * parent delegate skips it.
 */
using Assets.LanraRa.UtilitesEngine;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionWaitForSecond : TutorialAction
{
	[Inject]
	public ITimerManager jTimerManager { get; set; }

	public float Seconds;

	private ITimer _timer;

	public override bool PreActivateIsCompletedCheck()
	{
		if (ParentFunc != null && ParentFunc())
			return true;

		return false;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);
		// Cancels a previous timer so that reactivating does not leave two pending timeouts.
		if (_timer != null)
			_timer.CancelTimeout();
		_timer = jTimerManager.SetTimeout(Seconds, OnFinishTimer, true);
	}

	private void OnFinishTimer()
	{
		if (_timer != null)
			_timer.CancelTimeout();
		DoCompleteAction();
	}
}
