/*
 * StrangeIoC signal type carrying a position, an IMapObject and an Action callback for listeners.
 */
using System;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Controllers
{
	public class SignalOnMapObjectSettedOnMap : Signal<Vector2F, IMapObject, Action> {}
}
