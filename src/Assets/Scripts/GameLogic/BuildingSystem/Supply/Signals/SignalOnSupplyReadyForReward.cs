/*
 * Parameterless signal that SupplyFoodInfo dispatches when a supply's reward can be collected.
 */
using strange.extensions.signal.impl;

public class SignalOnSupplyReadyForReward : Signal
{
}
