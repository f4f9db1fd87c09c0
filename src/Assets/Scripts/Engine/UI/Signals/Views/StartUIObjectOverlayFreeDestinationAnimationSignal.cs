using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// Starts a flight over the overlay UI to a destination of the caller's choice: the sprite (with the amount as text)
/// flies from the world position to the given UI element (e.g. a product going into a panel's slot); the HUD holds
/// its warehouse counter until the flight ends.
/// </summary>
public class StartUIObjectOverlayFreeDestinationAnimationSignal : Signal<Vector3, RectTransform, Sprite, string>
{
}
