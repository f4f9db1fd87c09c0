/*
 * Map object that depends on happiness coverage. It lists the Ids of the buildings covering it,
 * holds a connected flag and exposes a Signal<bool> for happiness changes.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness
{
	public interface IBuildingNeedHappiness : IMapObject
	{
		List<Id<IMapObject>> HappinessCoverBuildings { get; set; }

		bool IsHappinessConnected { get; set; }

		Signal<bool> EventOnBuildingHappinessChanged { get; }
	}
}
