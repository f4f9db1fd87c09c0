/*
 * Completes a tutorial step once a mine has started producing a chosen product enough times. The
 * pre-check can skip the step when the parent delegate returns true, or when unlocked slots of the
 * first mine on the current city map already produce Product. Otherwise Activate listens to the
 * assigned Mine's slot-started signal. Each signal adds to the same counter the pre-check filled,
 * and reaching CountNeedStartedProducingProducts detaches the listener and completes the action.
 */
using System.Linq;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using UnityEngine;

public class TutorialActionStartMineProduction : TutorialAction
{
	public IMineObject Mine;
	public Id<Product> Product;
	public int CountNeedStartedProducingProducts = 1;

	private int _countCurrentStartedProducingProducts;

	public override bool PreActivateIsCompletedCheck()
	{
		if (ParentFunc != null && ParentFunc())
			return true;

		// Reset so that repeated checks recount from zero instead of adding to an earlier count.
		_countCurrentStartedProducingProducts = 0;

		var mine = GetMineModel();

		if (mine != null)
		{
			foreach (var produceSlot in mine.CurrentProduceSlots)
			{
				// Example: with the default target of 1, a single unlocked slot producing Product
				// makes the count 1, so the step is skipped.
				if (produceSlot.IsUnlocked && produceSlot.ItemDataIsProducing != null &&
				    produceSlot.ItemDataIsProducing.OutcomingProducts == Product)
					_countCurrentStartedProducingProducts++;
			}

			if (_countCurrentStartedProducingProducts >= CountNeedStartedProducingProducts)
				return true;
		}

		return false;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);

		if (Mine != null)
		{
			Mine.jSignalOnMineProduceSlotStarted.RemoveListener(OnProductionStarted);
			Mine.jSignalOnMineProduceSlotStarted.AddListener(OnProductionStarted);
		}
		else
		{
			jDebug.LogError("Unnasigned mine in " + GetType() + " object in tutorial!!! Current tutorial view - " + ParentView.GetType());
		}
	}

	private void OnProductionStarted(Id_IMapObject id)
	{
		// Every signal counts as one start; the received id is not checked.
		_countCurrentStartedProducingProducts++;

		if (_countCurrentStartedProducingProducts >= CountNeedStartedProducingProducts)
		{
			Mine.jSignalOnMineProduceSlotStarted.RemoveListener(OnProductionStarted);

			DoCompleteAction();
		}
	}

	private IMineObject GetMineModel()
	{
		// Null when the map has no mines, or when the first one found is not an IMineObject.
		return jGameManager.CurrentCityMap.FindAllMapObjects(MapObjectintTypes.Mine)
			.Select(mine => mine as IMineObject)
			.FirstOrDefault();
	}
}
