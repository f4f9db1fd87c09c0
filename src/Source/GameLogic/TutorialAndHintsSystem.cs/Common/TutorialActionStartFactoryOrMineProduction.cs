/*
 * Completes a tutorial step when one chosen slot of a factory or mine has either finished
 * producing or is producing a chosen product. SetMembers must be called before the step is
 * checked, because Check logs an error and returns false while the slot, product or building is
 * unset. Activate listens to both the factory and the mine slot-started signals with the same
 * OnStarted handler. That handler ignores which building raised the signal, runs Check again, and
 * removes both listeners once it passes.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionStartFactoryOrMineProduction : TutorialAction
    {
        [Inject]
        public SignalFactoryProduceSlotStarted jSignalFactoryProduceSlotStarted { get; set; }
    
        [Inject]
        public SignalOnMineProduceSlotStarted jSignalOnMineProduceSlotStarted { get; set; }
    
        Id<Product> _product;
        IProductionBuilding _productionBuilding;
        /// <summary>
        /// -1 marks the slot as unset, and Check tests it before anything else.
        /// </summary>
        int _targetSlot = -1;
    
        public void SetMembers(Id<Product> productId, int targetSlot, IProductionBuilding productionBuilding)
        { 
            _product = productId;
            _targetSlot = targetSlot;
            _productionBuilding = productionBuilding;
        }
    
        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc())
                return true;
        
            return Check();
        }

        public override void Activate()
        {
            base.Activate();

            jSignalFactoryProduceSlotStarted.RemoveListener(OnStarted);
            jSignalFactoryProduceSlotStarted.AddListener(OnStarted);
        
            jSignalOnMineProduceSlotStarted.RemoveListener(OnStarted);
            jSignalOnMineProduceSlotStarted.AddListener(OnStarted);
        }

        public bool Check()
        {
            if (_targetSlot == -1)
                jDebug.LogError("_targetSlot == -1: you must forgot to set slot for this action");
            else if (_product == null)
                jDebug.LogError("_product == null: you must forgot to set product for this action");
            else if (_productionBuilding == null)
                jDebug.LogError("_productionBuilding == null: you must forgot to set productionBuilding for this action");
            else
            {
                // _targetSlot must be a valid index into CurrentProduceSlots; for example, slot 2
                // on a building with two slots is out of range.
                var slh = _productionBuilding.CurrentProduceSlots[_targetSlot];
                // A finished slot passes whatever product it held, so the step can also complete
                // after production has ended.
                return slh.IsFinishedProduce || (slh.ItemDataIsProducing != null && slh.ItemDataIsProducing.OutcomingProducts == _product);
            }

            return false;
        }
    
        /// <summary>
        /// The map id is not compared; a slot start on any building triggers a fresh check of the
        /// stored building.
        /// </summary>
        public void OnStarted(Id<IMapObject> mapId)
        {
            if (Check())
            {
                jSignalFactoryProduceSlotStarted.RemoveListener(OnStarted);
                jSignalOnMineProduceSlotStarted.RemoveListener(OnStarted);
                DoCompleteAction();
            }
         
        }
    }
}
