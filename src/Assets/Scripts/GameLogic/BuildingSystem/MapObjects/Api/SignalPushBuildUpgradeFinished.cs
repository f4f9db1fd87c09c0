using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	/// <summary>Dispatched by MMapObject when the upgrade of a building finished; PushNotificationsManager schedules or cancels the local push of it.</summary>
	public class SignalPushBuildUpgradeFinished : Signal<IMapObject>
	{
	}
}
