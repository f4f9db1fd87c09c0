/*
 * Declares a signal carrying two ints, a CellTileType and a city map. The city map is wrapped in
 * ObjectFromSignal, which holds the value passed at construction in a readonly field.
 */
using Assets.LanraRa.GeneratedTileMap;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using strange.extensions.signal.impl;

namespace Assets.Scripts.GameLogic.BuildingSystem.CityMap.Controllers.Signals
{
	public class ObjectFromSignal<T>
	{
		public readonly T value;

		public ObjectFromSignal(T value){ this.value = value; }
	}

	public class SignalOnMapCellChanged : Signal<int, int, CellTileType, ObjectFromSignal<ICityMap>>
	{
	}
}
