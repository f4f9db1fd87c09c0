/*
 * Empty signal type with no payload, dispatched and listened to by type.
 */
using strange.extensions.signal.impl;

public class SignalOnBuildingsPrefabManagerLoaded : Signal
{
}
