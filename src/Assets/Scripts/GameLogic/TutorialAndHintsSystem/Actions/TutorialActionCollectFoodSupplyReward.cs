/*
 * Completes a tutorial step on the next claim of any food supply reward; the building passed with
 * the signal is not inspected.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    #region Using

    using global::AllaVex.GameLogic.TutorialAndHintsSystem.Hints;

    #endregion

    public class TutorialActionCollectFoodSupplyReward : TutorialAction
    {
        [Inject] public SignalOnSupplyRewardClaimed jSignalOnSupplyRewardClaimed
        {
            get;
            set;
        }

        public override void Activate()
        {
            base.Activate();

            // AddOnce drops the registration after its first call, so nothing has to unsubscribe
            // on completion.
            jSignalOnSupplyRewardClaimed.AddOnce(OnSupplyRewardClaimed);
        }

        private void OnSupplyRewardClaimed(ISupplyFoodMapBuilding building)
        {
            DoCompleteAction();
        }
    }
}
