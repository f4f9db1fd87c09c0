/*
 * StrangeIoC signal type whose listeners receive a list of map-object ids rather than the objects.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api
{
	public class SignalOnDeleteRoads : Signal<List<Id<IMapObject>>>
	{
		
	}
}
