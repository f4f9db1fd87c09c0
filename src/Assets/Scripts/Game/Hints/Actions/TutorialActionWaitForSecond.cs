/*
 * Completes a tutorial step a fixed number of Seconds after activation, using the shared timer
 * manager.
 */
using Assets.LanraRa.UtilitesEngine;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
	public class TutorialActionWaitForSecond : TutorialAction
	{
		public float Seconds;
		private ITimer _timer;

		public override void Activate()
		{
			base.Activate();

            // A timer left from an earlier activation is cancelled, so only the latest schedule
            // completes the step.
            if ( _timer != null ) { _timer.CancelTimeout(); }
            _timer = jTimerManager.SetTimeout(Seconds, OnFinishTimer, true);
		}

		private void OnFinishTimer()
		{
		    if ( _timer != null ) { _timer.CancelTimeout(); }
            DoCompleteAction(false);
		}
	}
}
