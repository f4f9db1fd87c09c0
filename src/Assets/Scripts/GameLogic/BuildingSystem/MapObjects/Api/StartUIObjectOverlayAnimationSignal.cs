using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	/// <summary>
	/// Starts a flight from a map object on the overlay canvas: the object (the sprite, or the destination's own
	/// icon when null, with the amount as text) flies from the map object's world position to the HUD counter
	/// of the destination, which then plays its animation.
	/// </summary>
	public class StartUIObjectOverlayAnimationSignal : Signal<Vector3, FlyDestinationType, Sprite, string>
	{
	}
}
