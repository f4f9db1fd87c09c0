/*
 * A tutorial step that ends when an object of one configured type finishes building. It listens on
 * its own injected build-finished signal property, separate from the base class's optional
 * Building flag. The pre-activation check lets the step be skipped when its dependency holds. It
 * is also skipped when a constructed object of that type already exists.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.MainScreen;
using Assets.Scripts.Engine.UI.Views.TutorialIndicators;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.building.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.MapObjects.api;
using Assets.Scripts.GameLogic.TutorialSystem.MapObjects.impl;
using Assets.Scripts.GameLogic.TutorialSystem.view;
using Assets.Scripts.GameLogic.UISystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Mine;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Resources_Proxy;
using UnityEngine; 

public class TutorialActionBuildingBuildFinished : TutorialAction
{ 
	/// <summary>
	/// The single type this step waits for. The check and the handler both compare against
	/// ObjectTypeID.
	/// </summary>
	public Id_IMapObjectType MapObjectTypeNeedToBuild;

	public override bool PreActivateIsCompletedCheck()
	{
		if (ParentFunc != null)
		{
			if (ParentFunc.Invoke())
			{
				return true;
			}
		}

		var jTemp = jGameManager.CurrentCityMap.MapObjects;
		foreach (var matchingMob in jTemp)
		{
			// Only constructed objects count. One that is placed but still building does not skip
			// the step.
			if (matchingMob.ObjectTypeID == MapObjectTypeNeedToBuild && matchingMob.IsConstructed)
				return true;
		}

		return false;
	}

	[Inject]
	public SignalOnMapObjectBuildFinished SignalOnMapObjectBuildFinished { get; set; }

	/// <summary>
	/// Unlike the base handler, this one does not filter out roads; it completes only for the
	/// configured type ID.
	/// </summary>
	public void OnBuildingBuildFinished(IMapObject buildedMapObjectType)
	{
		if (buildedMapObjectType.ObjectTypeID == MapObjectTypeNeedToBuild)
		{
			DoCompleteAction();
		}
	}

	public override void DoCompleteAction(bool isCancel = false)
	{ 
		// Removes only this subclass's handler; base.DoCompleteAction handles the flag-driven
		// listeners.
		SignalOnMapObjectBuildFinished.RemoveListener(OnBuildingBuildFinished);
		base.DoCompleteAction(isCancel);
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);

        // Remove-before-add keeps the handler registered once even if Activate runs again.
        SignalOnMapObjectBuildFinished.RemoveListener(OnBuildingBuildFinished);
        SignalOnMapObjectBuildFinished.AddListener(OnBuildingBuildFinished);
	}
}
