/*
 * Completes a tutorial step on the next upgrade-product push signal. AddOnce removes the one-shot
 * listener after it fires, and the push is not otherwise checked.
 */
using AllaVex.GameLogic.Upgrade;

using global::AllaVex.GameLogic.TutorialAndHintsSystem.Common;

public class TutorialActionFillUpgradeProduct : TutorialAction
{
    [Inject] public SignalOnUpgradeProductPushed jSignalOnUpgradeProductPushed { get; set; }

    public override void Activate()
    {
        base.Activate();

        jSignalOnUpgradeProductPushed.AddOnce(OnUpgradeProductPushed);
    }

    private void OnUpgradeProductPushed()
    {
        DoCompleteAction();
    }
}
