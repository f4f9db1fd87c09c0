/*
 * Completes a tutorial step once a food supply is launched from a given building. The pre-check
 * counts the step as done when the building's supply info is already launched or waiting for its
 * reward to be collected. Otherwise Activate subscribes once to the supply-pushed signal, and any
 * push completes the step.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionStartFoodSupply : TutorialAction
    {
        [Inject]
        public IFoodSupplyService jSupplyFoodInfoContainer { get; set; }
        [Inject]
        public SignalOnSupplyProductPushed jSignalOnSupplyProductPushed { get; set; }

        /// <summary>
        /// Must be set before the pre-check, which reads its FoodSupplyInfo directly.
        /// </summary>
        public ISupplyFoodMapBuilding SupplyFoodMapBuilding;

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc())
                return true;

        
            if (SupplyFoodMapBuilding.FoodSupplyInfo != null)
            {
                var supplyInfo = SupplyFoodMapBuilding.FoodSupplyInfo;
                if (supplyInfo.Status == SupplyFoodInfoStatus.SupplyLaunched ||
                    supplyInfo.Status == SupplyFoodInfoStatus.ReadyToCollectReward)
                {
                    return true;
                }
            }

            return false;
        }

        public override void Activate()
        {
            base.Activate();
        
            jSignalOnSupplyProductPushed.AddOnce(OnSupplyProductPushed);
        }

        /// <summary>
        /// The building argument is not compared, so a push from any building completes the step.
        /// </summary>
        void OnSupplyProductPushed(ISupplyFoodMapBuilding building)
        {
            DoCompleteAction();
        }
    }
}
