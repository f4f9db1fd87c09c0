namespace Assets.LanraRa.Utilities
{
	using strange.extensions.signal.impl;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;

	/// <summary>
	/// Производство запущено: тип постройки, что производится, через сколько секунд будет готово
	/// (по нему ставится локальное push-уведомление).
	/// </summary>
	public class SignalPushProductionStarted : Signal<MapObjectintTypes, IProducingItemData, float>
	{
	}
}
