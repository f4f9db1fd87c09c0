/*
 * Completes a tutorial step when the mine returned by GetMineFunc produces and collects the
 * product ProductId. PreActivateIsCompletedCheck decides whether the step is needed and also
 * caches the mine in _mine. Activate relies on that cache, so the check has to run first; without
 * it Activate finds _mine null and completes at once.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    #region Using

    using System;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
    using global::Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
    using Assets.LanraRa.Utilities;

    #endregion

    public class TutorialActionHarvestItemFromMine : TutorialAction
    {
        public Assets.LanraRa.Utilities.Id<Product> ProductId;
        public Func<IMineObject> GetMineFunc;
        
        private IMineObject _mine;
        
         
        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc.Invoke())
                return true;
            
            _mine = GetMineFunc();
            // A mine with no produce slots, or with none producing ProductId, passes the check.
            // For example, slots producing X with ProductId Y return true, while ProductId X
            // returns false.
            if (_mine.CurrentProduceSlots == null || _mine.CurrentProduceSlots.Count == 0)
                return true;

            foreach (IProduceSlot slot in _mine.CurrentProduceSlots)
            {
                if (slot.ItemDataIsProducing != null && slot.ItemDataIsProducing.OutcomingProducts == ProductId )
                    return false;
            }

            return true;
        }

        public override void Activate()
        {
            base.Activate();
            if (_mine != null)
            {
                _mine.jOnProductProduceAndCollectSignal.AddOnce(OnMineCollected);
            }
            else
            {
                DoCompleteAction();
            }
        }

        private void OnMineCollected(global::AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject mapObject,
            Assets.LanraRa.Utilities.Id<Product> id, int arg3)
        {
            // The one-shot registration is used up by this call, so a collection of another
            // product or from another object subscribes again unless the step is already
            // completed.
            if (mapObject == _mine && id == ProductId)
                DoCompleteAction();
            else if (!IsCompleted)
                _mine.jOnProductProduceAndCollectSignal.AddOnce(OnMineCollected);
        }
    }
}
