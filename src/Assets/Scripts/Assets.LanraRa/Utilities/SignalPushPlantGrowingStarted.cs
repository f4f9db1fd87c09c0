namespace Assets.LanraRa.Utilities
{
	using strange.extensions.signal.impl;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;

	/// <summary>
	/// На поле посажено растение: что растёт, через сколько секунд созреет
	/// (по нему ставится локальное push-уведомление).
	/// </summary>
	public class SignalPushPlantGrowingStarted : Signal<IProducingItemData, float>
	{
	}
}
