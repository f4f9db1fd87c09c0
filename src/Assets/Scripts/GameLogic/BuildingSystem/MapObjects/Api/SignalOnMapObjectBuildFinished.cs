/*
 * Declares four StrangeIoC signal types, each dispatching one IMapObject to its listeners for
 * build and road-connection events.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	public class SignalOnMapObjectBuildStarted : Signal<IMapObject>
	{
		
	}

	public class SignalOnMapObjectBuildFinished : Signal<IMapObject>
	{

	}

	public class SignalOnBuildingRoadConnectionChanged : Signal<IMapObject>
	{
		
	}

    public class SignalBuildFinishVerificated : Signal<IMapObject>
    {

    }
}
