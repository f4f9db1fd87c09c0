using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// Starts a flight over the UI: an object (the sprite, or the destination's own icon when null, with the amount
/// as text) flies from the world position to the HUD counter of the destination, which then plays its animation.
/// </summary>
public class StartUIObjectAnimationSignal : Signal<Vector3, FlyDestinationType, Sprite, string>
{
}
