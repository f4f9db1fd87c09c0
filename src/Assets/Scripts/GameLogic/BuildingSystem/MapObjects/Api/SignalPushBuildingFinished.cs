using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	/// <summary>Dispatched by MMapObject when the construction of a new building finished; PushNotificationsManager schedules or cancels the local push of it.</summary>
	public class SignalPushBuildingFinished : Signal<IMapObject>
	{
	}
}
