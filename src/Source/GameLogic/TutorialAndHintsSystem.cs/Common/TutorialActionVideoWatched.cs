/*
 * Completes a tutorial step once a video ad has been watched. The pre-check counts the step as
 * done when no video ad is available; otherwise Activate subscribes once to the watched signal.
 */
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.ExternalServices.Model.api;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionVideoWatched : TutorialAction
    {
        [Inject]
        public IAdsWrapper jAdsWrapper { get; set; }
        [Inject]
        public SignalOnCinenaVideoWatched jSignalOnCinenaVideoWatched { get; set; }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc())
                return true;

            // Unavailability alone completes the step, so it is passed over whenever no ad can be
            // shown.
            return !jAdsWrapper.IsVideoAdAvailable;
        }

        public override void Activate()
        {
            base.Activate();
            jSignalOnCinenaVideoWatched.AddOnce(OnVideoWatched);
        }

        void OnVideoWatched()
        {
            DoCompleteAction();
        }

    }
}
