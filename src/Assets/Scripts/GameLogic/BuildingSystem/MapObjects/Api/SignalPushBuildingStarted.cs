using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	/// <summary>Dispatched by MMapObject when the construction of a new building started (its build time is above zero); PushNotificationsManager schedules or cancels the local push of it.</summary>
	public class SignalPushBuildingStarted : Signal<IMapObject>
	{
	}
}
