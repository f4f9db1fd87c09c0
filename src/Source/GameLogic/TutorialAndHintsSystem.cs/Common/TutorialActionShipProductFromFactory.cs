/*
 * Completes a tutorial step once a chosen production building no longer holds what the player was
 * told to ship. With no Product set, that means none of its slots has finished output; with a
 * Product set, it means no slot is producing that product. PreActivateIsCompletedCheck applies
 * this test up front so a step that is already met can be passed over. Activate subscribes OnShip
 * to the produce-and-collect signal, and OnShip repeats the same test each time the building
 * reports a collection. The listener is removed just before completion, so one subscription
 * completes the step once.
 */
using System.Linq;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.injector.api;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionShipProductFromFactory : TutorialAction
    {
        /// <summary>
        /// Map id of the building to watch; when null, OnShip completes on the first collection
        /// signal from any building.
        /// </summary>
        public Id<IMapObject> BuildingWithReadyProducts;
        /// <summary>
        /// Optional product filter; null means the test is only that no slot holds finished output.
        /// </summary>
        public Id<Product> Product = null;

        [Inject]
        public OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }


        public override bool PreActivateIsCompletedCheck()
        {
            // A parent condition that is already true completes the step without looking at the
            // building.
            if (ParentFunc != null && ParentFunc())
                return true;

        
            // A missing building, or an object that is not a production building, leaves the step
            // incomplete so it waits for the signal.
            var building = jGameManager.CurrentUserCity.GetMapObjectInCityByID(BuildingWithReadyProducts) as IProductionBuilding;
            if (building != null)
            {
                if (Product == null)
                {
                    if (building.CurrentProduceSlots.Where(s => s.IsFinishedProduce).ToList().Count == 0)
                        return true;
                }
                else if (building.CurrentProduceSlots.All(slot => slot.ItemDataIsProducing == null || slot.ItemDataIsProducing.OutcomingProducts != Product))
                    return true;
            }
            else
                return false;

        
            return false;
        }
    
        public override void Activate()
        {
            base.Activate();

            jOnProductProduceAndCollectSignal.RemoveListener(OnShip);
            jOnProductProduceAndCollectSignal.AddListener(OnShip);
        }
    
        /// <summary>
        /// The product id and count arguments are not used; the state is read again from the
        /// building itself.
        /// </summary>
        void OnShip(IMapObject mapObject, Id<Product> arg2, int arg3)
        {
            if (BuildingWithReadyProducts == null)
            {
                jOnProductProduceAndCollectSignal.RemoveListener(OnShip);
                DoCompleteAction();
            }
            else
            {

                // Collections from other buildings are ignored and the listener stays in place.
                if (mapObject.MapID == BuildingWithReadyProducts)
                {
                    var building = mapObject as IProductionBuilding;
                    if (building != null)
                    {
                        if (Product == null)
                        {
                            if (building.CurrentProduceSlots.Where(s => s.IsFinishedProduce).ToList().Count == 0)
                            {
                                jOnProductProduceAndCollectSignal.RemoveListener(OnShip);
                                DoCompleteAction();
                            }
                        }
                        else if (building.CurrentProduceSlots.All(slot => slot.ItemDataIsProducing == null || slot.ItemDataIsProducing.OutcomingProducts != Product))
                        {
                            jOnProductProduceAndCollectSignal.RemoveListener(OnShip);
                            DoCompleteAction();
                        }
                    }

                }
            }
        }
    }
}
