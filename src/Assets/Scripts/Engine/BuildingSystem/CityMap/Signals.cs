/*
 * Declares the signal that starts loading map object prefabs, and a command that dispatches that
 * signal, with no arguments, when it is executed.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

using strange.extensions.command.impl;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

public class SignalStartLoadMapObjectPrefabs : Signal
{
}

public class CommandStartLoadMapObjectPrefabs : Command
{
    [Inject]
    public SignalStartLoadMapObjectPrefabs jSignalStartLoadMapObjectPrefabs { get; set; }

    public override void Execute()
    {
        jSignalStartLoadMapObjectPrefabs.Dispatch();
    }
}
