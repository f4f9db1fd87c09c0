/*
 * Declares a signal carrying two Vector2F values, a CellTileType and a city map wrapped in
 * ObjectFromSignal.
 */
using Assets.LanraRa.GeneratedTileMap;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using strange.extensions.signal.impl;

namespace Assets.Scripts.GameLogic.BuildingSystem.CityMap.Controllers.Signals
{
	public class SignalOnMapCellsChanged : Signal<Vector2F, Vector2F, CellTileType, ObjectFromSignal<ICityMap>>
	{
	}
}
