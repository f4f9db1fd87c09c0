/*
 * Completes a tutorial step once the named production building has no finished products left. The
 * pre-check reads the building from the user city and reports done when no slot is finished.
 * Activate subscribes to the produce-and-collect signal, and OnShip repeats the same test on the
 * building that sent it.
 */
using System.Linq;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.StartApplicationSequence.Model.Impl;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.Resources.Scripts.Engine.UI.Core.Mediators.GUI.Bazaar;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using AllaVex.Game.UI;
using UnityEngine;

public class TutorialActionShipProductFromFactory : TutorialAction
{
    
    [Inject]
    public OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }

    public Id_IMapObject BuildingWithReadyProducts;

    public override bool PreActivateIsCompletedCheck()
	{
	    if (ParentFunc != null)
	        if (ParentFunc())
	            return true;

        //going deep to the model to search for ready products
	    var prods = jGameManager.CurrentUserCity.GetMapObjectInCityByID(BuildingWithReadyProducts) as AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production.IProductionBuilding;
	    // If the id does not resolve to a production building, the step is never pre-completed.
	    if (prods != null)
	    {
	        var readyProdSlots = prods.CurrentProduceSlots.Where(s => s.IsFinishedProduce).ToList();
            // No finished slots means nothing is waiting to be shipped, so the step counts as
            // done.
            if(readyProdSlots.Count == 0)
                return true;
	    }

		return false;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);
        jOnProductProduceAndCollectSignal.RemoveListener(OnShip);
        jOnProductProduceAndCollectSignal.AddListener(OnShip);
        
    }

	void OnShip(AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject mapObject, Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product> arg2, int arg3)
	{
	    // With no target building set, any produce-and-collect event completes the step.
	    if (BuildingWithReadyProducts == null)
	    {
	        jOnProductProduceAndCollectSignal.RemoveListener(OnShip);
            DoCompleteAction();
	        return;
	    }

	    if (mapObject.MapID == BuildingWithReadyProducts)
	    {
	        var prods = mapObject as AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production.IProductionBuilding;
	        if (prods != null)
	        {
                var readyProdSlots = prods.CurrentProduceSlots.Where(s => s.IsFinishedProduce).ToList();
                // Signals from other buildings, or from this one while finished slots remain,
                // leave the listener in place.
                if (readyProdSlots.Count == 0)
	            {
                    jOnProductProduceAndCollectSignal.RemoveListener(OnShip);
                    DoCompleteAction();
	            }
	        }
	    }
    }
}
