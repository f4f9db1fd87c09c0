/*
 * Completes a tutorial step when the cinema video-watched signal fires. It skips the step up front
 * when the parent delegate returns true, or when the panel's video is disabled, playing or already
 * watched.
 */
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionVideoWatched : TutorialAction
{
	[Inject]
	public SignalOnCinenaVideoWatched jSignalOnCinenaVideoWatched { get; set; }

	public CinemaPanelView CinemaPanelView;
	
	public override bool PreActivateIsCompletedCheck()
	{
		if (ParentFunc != null && ParentFunc())
			return true;

		switch (CinemaPanelView.VideoStatus)
		{
			case VideoStatus.NotEnabledVideo:
				return true;
			case VideoStatus.VideoVatching:
				return true;
			case VideoStatus.VideoVatched:
				return true;
		}

		return false;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);

		// AddOnce detaches the handler after the first dispatch.
		jSignalOnCinenaVideoWatched.AddOnce(OnVideoWatched);
	}

	private void OnVideoWatched()
	{
		DoCompleteAction();
	}
}
