/*
 * Completes a tutorial step once the preloader clouds clear. Before activation the step counts as
 * done if the parent predicate says so, or if there is no loader panel or it is hidden. Activation
 * listens once for the cloud-hide start, and also for the hide end when the loader's cloud
 * animation is playing. When hiding starts, the hide-end listener is dropped and completion is
 * scheduled for 40% of one cloud-flight period. Both paths end in OnReadyToCompleteAction.
 */
using Assets.LanraRa.UtilitesEngine;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
	public class TutorialActionWaitForClouds : TutorialAction
	{
		public LoaderPanelView             LoaderPanelView;
		/// <summary>
		/// Its Speed sets the delay in StartTimer.
		/// </summary>
		public CanvasObjectFlyEffect       CloudAnimation;


	    /// <summary>
	    /// Pending delayed completion. It is replaced if StartTimer runs again and cleared on
	    /// completion.
	    /// </summary>
	    private ITimer       _timer;

        [Inject] public SignalPreloaderCloudHideStarted jSignalPreloaderCloudHideStarted { get; set; }
        [Inject] public SignalPreloaderCloudHideEnded   jSignalPreloaderCloudHideEnded   { get; set; }

        public override bool PreActivateIsCompletedCheck ()
        {
            if ( ParentFunc != null && ParentFunc() ) { return true; }
            // With no loader panel, or one already hidden, there are no clouds to wait for.
            if ( LoaderPanelView == null || LoaderPanelView.Visible == false ) { return true; }

            return false;
        }

        public override void Activate()
        {
            base.Activate();

            jSignalPreloaderCloudHideStarted.AddOnce(StartTimer);
            // The hide-end path is only armed while clouds are animating; otherwise the hide-start
            // timer alone completes the step.
            if ( LoaderPanelView.CloudAnimation.IsPlaying ) { jSignalPreloaderCloudHideEnded.AddOnce(OnReadyToCompleteAction); }
        }

        private void StartTimer ()
        {
            jSignalPreloaderCloudHideStarted.RemoveListener(StartTimer);
            // The timer takes over from here, so the hide-end signal must not complete the step a
            // second time.
            jSignalPreloaderCloudHideEnded.RemoveListener(OnReadyToCompleteAction);

            if ( _timer != null ) { _timer.CancelTimeout(); }

            // One flight lasts 1/Speed seconds. Speed 2 gives 0.5 s, so the timeout is 0.2 s.
            float seconds = (1f / CloudAnimation.Speed);
            _timer = jTimerManager.SetTimeout(seconds * 0.4f, OnReadyToCompleteAction, false);
        }

		private void OnReadyToCompleteAction ()
		{
            jSignalPreloaderCloudHideStarted.RemoveListener(StartTimer);
            jSignalPreloaderCloudHideEnded.RemoveListener(OnReadyToCompleteAction);

		    // Clearing the timer here covers completion by either the timer or the hide-end
		    // signal, so no stale timeout is left behind.
		    if ( _timer != null ) { _timer.CancelTimeout(); _timer = null; }
            DoCompleteAction(false);
		}
	}
}
