using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;

namespace AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models
{
	//классы, имплиментирующие интерфейс, определяют внутреннюю структуру данных игроков (глобальной карты, и всех что на ней)
	public interface IGlobalCityMap
	{
		/// <summary>
		/// Only the reference is read-only. The List itself stays mutable for callers.
		/// </summary>
		List<IMapObject> MapObjects { get; }
		Id<IPlayerProfile> UserId { get; }//ID игрока
		Id<IUserCity> UserCityId { get;} //ID сити игрока
		Id<IBusinessSector> BusinessSectorId { get;}	// Тип бизнеса (города) игрока
		
		IPowerStationMapObject PowerStation { get;}
		ICasinoBuilding CasinoBuilding {get;} // ссылка на казино.
		IBurgerBuilding BurgerBuilding { get; }
		ITradingShopBuilding TradingShopBuilding { get; }
		ITradingMarketBuilding TradingMarketBuilding { get; }
		IIntercityRoad IntercityRoad { get; }
		/// <summary>
		/// Takes the same three id types that the properties above expose without setters.
		/// </summary>
		void Init(Id<IPlayerProfile> userId, Id<IUserCity> userCityId, Id<IBusinessSector> businessSectorId);
		void UpgradeObject(Id<IMapObject> mapId);
		/// <summary>
		/// Try pattern. When it returns false, mapObject is not to be used.
		/// </summary>
		bool TryToGetMapObject(Id<IMapObjectType> objectType, out IMapObject mapObject);

		 bool isGlobalBuilding(IMapObject mapObject);
	}
}
