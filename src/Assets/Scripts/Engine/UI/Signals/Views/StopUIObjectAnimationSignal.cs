using strange.extensions.signal.impl;

/// <summary>
/// A flight over the UI (StartUIObjectAnimationSignal) reached the HUD counter of its destination: the counter and
/// the panels that wait for it update.
/// </summary>
public class StopUIObjectAnimationSignal : Signal<FlyDestinationType>
{
}
