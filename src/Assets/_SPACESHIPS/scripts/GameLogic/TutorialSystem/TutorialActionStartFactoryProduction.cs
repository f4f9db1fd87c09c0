/*
 * Completes a tutorial step when production starts in a factory or mine slot. Both start signals
 * feed OnStarted, which resolves the building on the current city map and checks either the
 * product being made or the building id. The pre-check counts the step as done when TargetBuilding
 * in the user city already has production running.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.Resources.Scripts.Engine.UI.Core.Mediators.GUI.Bazaar;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.Game.UI;
using UnityEngine;

public class TutorialActionStartFactoryProduction : TutorialAction
{
    [Inject]
    public SignalFactoryProduceSlotStarted jSignalFactoryProduceSlotStarted { get; set; }
    [Inject]
    public SignalOnMineProduceSlotStarted jSignalOnMineProduceSlotStarted { get; set; }

    //Target building for production
    public Id_IMapObject TargetBuilding;
    //Target product
    public Id<Product> Product;

    public override bool PreActivateIsCompletedCheck()
	{
	    if (ParentFunc != null)
	        if (ParentFunc())
	            return true;

        //Check for any active productions
	    var prods = jGameManager.CurrentUserCity.GetMapObjectInCityByID(TargetBuilding) as AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production.IProductionBuilding;
		// A missing or non-production building leaves the step pending.
		if (prods != null)
		{
		    if (!prods.IsProductionEmpty)
		        return true;
		}

        return false;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);
		jSignalFactoryProduceSlotStarted.RemoveListener(OnStarted);
        jSignalOnMineProduceSlotStarted.RemoveListener(OnStarted);
        jSignalFactoryProduceSlotStarted.AddListener(OnStarted);
        jSignalOnMineProduceSlotStarted.AddListener(OnStarted);
    }

	public void OnStarted(Id_IMapObject mapID)
	{
		// This is null when the id is not on the current map or is not a production building, and
		// such signals are ignored.
		var target = jGameManager.CurrentCityMap.GetMapObject(mapID) as AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production.IProductionBuilding;
		if (target != null)
		{
		    //check for needed product type
            if (Product != null && target.CurrentProduceSlots.Find(curr => curr.ItemDataIsProducing != null && curr.ItemDataIsProducing.OutcomingProducts == Product) != null)
            {
                jSignalFactoryProduceSlotStarted.RemoveListener(OnStarted);
                jSignalOnMineProduceSlotStarted.RemoveListener(OnStarted);
                DoCompleteAction();
                return;
            }
		    //if no need product - check target building
		    else if (Product == null && TargetBuilding != null && target.MapID == TargetBuilding)
		    {
		        jSignalFactoryProduceSlotStarted.RemoveListener(OnStarted);
		        jSignalOnMineProduceSlotStarted.RemoveListener(OnStarted);
		        DoCompleteAction();
		        return;
		    }
        }
    }
}
