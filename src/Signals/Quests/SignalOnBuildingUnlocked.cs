/*
 * Signal whose listeners receive one map object type id.
 */
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.Common.Controllers.Signals
{
    public class SignalOnBuildingUnlocked : Signal<Id<IMapObjectType>>
	{
	}
}
