/*
 * Plays the first-order cut scene as two timed waits with scripted camera moves, for the farm or
 * the industrial sector. When the first wait activates, it dispatches the injected signal for the
 * order desk delivery animation, and the second wait follows it.
 */
using System;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.api;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewFirstOrderCutScene : TutorialView
    {
        [Inject]
        public SignalShowOrderDeskDeliverAnimation jSignalShowOrderDeskDeliverAnimation { get; set; }

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.Industrial_FirstOrderCutScene && stepType != StepType.Farm_FirstOrderCutScene) return;
            base.OnTutorialStepStarted(stepType, onComplete);

            var isIndustrial = stepType == StepType.Industrial_FirstOrderCutScene;

            AddWaitForTargetSectorIfNeedActions(!isIndustrial ? FarmBusinesSectorID : HeavyBusinesSectorID, true);

            // The farm step waits 6.5 s and the industrial step 4 s. The signal fires on
            // activation, so the animation starts when this timer starts.
            TutorialActionWaitForSecond waitForSecondsAction = AddWaitForSecondsAction(!isIndustrial ? 6.5f : 4f);
            waitForSecondsAction.OnActivate = () => { jSignalShowOrderDeskDeliverAnimation.Dispatch(); };

            // The second wait is 6.5 s for farm and 10 s for industrial. Run back to back, the two
            // waits total 13 s for farm and 14 s for industrial.
            TutorialActionWaitForSecond waitForSecondsAction2 = AddWaitForSecondsAction(!isIndustrial ? 6.5f : 10f);
            
            // Each sector gets its own pair of camera targets: (26, 0) then (0, 0) for industrial,
            // and (0, 29) then (15, 29) for farm.
            if (isIndustrial)
            {
                waitForSecondsAction.SetCamera(new Vector2F(26f, 0), 0.4f, 2);
                waitForSecondsAction2.SetCamera(new Vector2F(0f, 0f), 0.5f, 0.5f);
            }
            else
            {
                waitForSecondsAction.SetCamera(new Vector2F(0, 29), 0.4f, 1);
                waitForSecondsAction2.SetCamera(new Vector2F(15, 29), 0.5f, 0.5f);
            }

            ActionCompletedCallback();
        }
    }
}
