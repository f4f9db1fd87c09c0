/*
 * Completes a tutorial step once the preloader clouds clear. If the cloud animation is playing at
 * activation, the hide-ended signal completes the step. A hide-started signal instead switches
 * completion to a timer. Both handlers detach both signals, so whichever path runs first alone
 * decides completion.
 */
using Assets.LanraRa.UtilitesEngine;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionWaitForClouds : TutorialAction
{
	[Inject]
	public SignalPreloaderCloudHideStarted jSignalPreloaderCloudHideStarted { get; set; }
	[Inject]
	public SignalPreloaderCloudHideEnded jSignalPreloaderCloudHideEnded { get; set; }

	public LoaderPanelView LoaderPanelView;
	public CanvasObjectFlyEffect CloudAnimation;

	private ITimer _timer;

	public override bool PreActivateIsCompletedCheck()
	{
		// Если угодно пропустить этот этап - необходимо в родителькой вьюхе указать делегат который возвратит TRUE
		if (ParentFunc != null && ParentFunc())
			return true;

		// No loader panel, or a hidden one, means there are no clouds to wait for.
		if (LoaderPanelView == null || !LoaderPanelView.Visible)
			return true;

		return false;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);

		jSignalPreloaderCloudHideStarted.AddOnce(StartTimer);
		if (CloudAnimation.IsPlaying)
			jSignalPreloaderCloudHideEnded.AddOnce(OnReadyToCompleteAction);
	}

	private void StartTimer()
	{
		// Once hiding starts, the timer alone decides completion, so the hide-ended path is
		// dropped.
		jSignalPreloaderCloudHideStarted.RemoveListener(StartTimer);
		jSignalPreloaderCloudHideEnded.RemoveListener(OnReadyToCompleteAction);

		if (_timer != null)
			_timer.CancelTimeout();

		// Example: Speed 2 gives a duration of 0.5, so completion comes after 0.2 seconds.
		var time = 1f/CloudAnimation.Speed;

		_timer = jTimerManager.SetTimeout(time*0.4f, OnReadyToCompleteAction);
	}

	private void OnReadyToCompleteAction()
	{
		jSignalPreloaderCloudHideStarted.RemoveListener(StartTimer);
		jSignalPreloaderCloudHideEnded.RemoveListener(OnReadyToCompleteAction);

		if (_timer != null)
		{
			_timer.CancelTimeout();
			_timer = null;
		}

		DoCompleteAction();
	}
}
