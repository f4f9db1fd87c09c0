using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	/// <summary>Dispatched by MMapObject when the upgrade of a building started (its build time is above zero); PushNotificationsManager schedules or cancels the local push of it.</summary>
	public class SignalPushBuildUpgradeStarted : Signal<IMapObject>
	{
	}
}
