/*
 * A tutorial step that ends when the player confirms construction of one of a list of object
 * types. It subscribes to the confirm-construct signal on activation and unsubscribes before the
 * base cleanup. The pre-activation check lets the step be skipped when its dependency holds. It is
 * also skipped when an object of a listed type is already on the map but not yet constructed.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.MainScreen;
using Assets.Scripts.Engine.UI.Views.TutorialIndicators;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.MapObjects.api;
using Assets.Scripts.GameLogic.TutorialSystem.MapObjects.impl;
using Assets.Scripts.GameLogic.UISystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Mine;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using UnityEngine;

public class TutorialActionBuildingBuildConfirmed : TutorialAction 
{
	/// <summary>
	/// An empty list means the confirm handler never completes the step and the map scan never
	/// skips it.
	/// </summary>
	public List<Id_IMapObjectType> MapObjectTypesNeedToBuild = new List<Id_IMapObjectType>();

	public override bool PreActivateIsCompletedCheck()
	{
		if (ParentFunc != null)
		{
			if (ParentFunc.Invoke())
			{
				return true;
			}
		}

		// проверяем у всех типов объектов, которые потребовались построить, построили ли мы хоть один из них, если да - тогда нет смысла снова проводить наведения пальцем на здания
		foreach(var type in MapObjectTypesNeedToBuild)
		{
			var mapObjects = jGameManager.CurrentCityMap.MapObjects;
			foreach (var matchingMob in mapObjects)
			{
				// An object that is on the map but not yet constructed is enough to count the step
				// as done. Fully constructed objects do not count.
				if (matchingMob.ObjectTypeID == type && !matchingMob.IsConstructed)
					return true;
			}
		}

		return false;
	}


	[Inject]
	public SignalTutorialOnConfirmConstruct jSignalTutorialOnConfirmConstruct { get; set; }


	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);

		// Subscribed after base.Activate, so if OnActivate already completed the action, the
		// handler is still attached.
		jSignalTutorialOnConfirmConstruct.RemoveListener(OnConstructConfirmed);
		jSignalTutorialOnConfirmConstruct.AddListener( OnConstructConfirmed );
	}

	public override void DoCompleteAction(bool isCancel = false)
	{
		// Unsubscribing happens before the base cleanup, on cancel too.
		jSignalTutorialOnConfirmConstruct.RemoveListener(OnConstructConfirmed);
		base.DoCompleteAction(isCancel);
	}

	void OnConstructConfirmed(MapObjectView obj)
	{ 
       // Confirmations for types outside the list are ignored.
       if ( MapObjectTypesNeedToBuild.Contains(obj.ObjectTypeId))
       {
           DoCompleteAction();
       }
	}
}
