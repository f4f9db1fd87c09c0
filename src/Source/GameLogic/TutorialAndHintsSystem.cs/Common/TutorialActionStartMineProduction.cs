/*
 * Completes a tutorial step once a mine has the required number of slots started. The pre-check
 * counts unlocked slots already producing Product and stops as soon as the count reaches
 * CountNeedStartedProducingProducts. Activate then listens on the mine's own slot-started signal,
 * and OnProductionStarted adds one to the same counter for each signal, so the pre-check's tally
 * carries over into the live count.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;


namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionStartMineProduction : TutorialAction
    {
        public IMineObject Mine;
        public Id<Product> Product;
        /// <summary>
        /// Target count; with the default of 1, the first matching slot or signal is enough.
        /// </summary>
        public int CountNeedStartedProducingProducts = 1;
        private int _countCurrentStartedProducingProducts = 0;

        public override bool PreActivateIsCompletedCheck()
        {
        
            if (ParentFunc != null && ParentFunc())
                return true;
        
        
            // Reset so repeated pre-checks do not pile up. For example, a target of 2 with one
            // matching slot leaves the counter at 1, and one more start signal then completes the
            // step.
            _countCurrentStartedProducingProducts = 0;
            if (Mine != null)
            {
                foreach (var slot in Mine.CurrentProduceSlots)
                {
                    if (slot.IsUnlocked && slot.ItemDataIsProducing != null && slot.ItemDataIsProducing.OutcomingProducts == Product)
                    {
                        _countCurrentStartedProducingProducts++;
                        if (_countCurrentStartedProducingProducts >= CountNeedStartedProducingProducts)
                            return true;
                    }
                }
            }

            return false;
        }

        public override void Activate()
        {
            base.Activate();

            if (Mine != null)
            {
                Mine.jSignalOnMineProduceSlotStarted.RemoveListener(OnProductionStarted);
                Mine.jSignalOnMineProduceSlotStarted.AddListener(OnProductionStarted);
            }
            else
            {
                jDebug.LogError($"Unnasigned mine in {this.GetType()} object in hardTutorial!!! Current hardTutorial view - {ParentView.GetType()}");
            }
        }
    
        void OnProductionStarted(Id<IMapObject> id)
        {
            // The signal carries only a map id, so each one adds one to the counter.
            _countCurrentStartedProducingProducts++;
            if (_countCurrentStartedProducingProducts >= CountNeedStartedProducingProducts)
            {
                Mine.jSignalOnMineProduceSlotStarted.RemoveListener(OnProductionStarted);
                DoCompleteAction();
            }
        }
    }
}
