namespace Assets.LanraRa.Utilities
{
	using strange.extensions.signal.impl;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;

	/// <summary>
	/// Производство готово или отменено: тип постройки, что производилось
	/// (снимается локальное push-уведомление).
	/// </summary>
	public class SignalPushProductionFinished : Signal<MapObjectintTypes, IProducingItemData>
	{
	}
}
