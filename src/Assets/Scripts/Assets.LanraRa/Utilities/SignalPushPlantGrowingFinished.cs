namespace Assets.LanraRa.Utilities
{
	using strange.extensions.signal.impl;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;

	/// <summary>
	/// Растение на поле созрело или собрано: что росло
	/// (снимается локальное push-уведомление).
	/// </summary>
	public class SignalPushPlantGrowingFinished : Signal<IProducingItemData>
	{
	}
}
