/*
 * Model for anything placed on a city map: type and map Ids, sectors, categories, level, position,
 * size, and construction timing and status. It extends IPullableObject and ICloneable, and
 * IMapObjectsGenerator hands such models out and takes them back. Its lifecycle methods cover init
 * from a prototype, building timers, mounting, committing, moving, upgrading and removal. Signals
 * cover build start, finish, move, road connection change and commit.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	public interface IMapObject : IPullableObject, ICloneable
	{
		Id<IMapObjectType> ObjectTypeID { get; set; }
		MapObjectintTypes MapObjectType { get; set; }
		Id<IMapObject> MapID { get; set; }

		string Name { get; }
		string Description { get; }

		List<Id<IBusinessSector>> SectorIds { get; set; }
		/// <summary>
		/// An object carries both a list of sector Ids and a separate single SectorId.
		/// </summary>
		Id<IBusinessSector> SectorId { get; set; }

		List<BuildingsCategories> Categories { get; set; }
		int Level { get; set; }

		Vector2F MapPosition { get; set; }
		Vector2F MapPositionCenter { get; }
		Vector2F Dimensions { get; set; }

		int BuildMaxTime { get; set; }
		int CurrentLevelContructionTime { get; }
		int NextLevelConstructionTime { get; }
		/// <summary>
		/// Construction time for an explicit level, next to the current-level and next-level
		/// properties above.
		/// </summary>
		int ConstructionTime(int level);

		// Показывает идет ли улучшения здание прямо сейчас
		bool IsUpgradingNow { get; }

		// Сколько прислошло ждать до сих пор
		int CurrentConstructTime { get; }

		string OpenPopupSound { get; set; }

		// Проверка на наличие с ним связи по основной дороге
		bool IsConnectedToGeneralRoad { get; set; }

		bool IsVerificated { get; set; }
		

		bool IsNeedRoad { get; }

		//Была ли произведена быстрая постройка на кристалы
		bool IsSkipped { get; set; }

		bool IsConstructed { get; }

		Signal<IMapObject> EventOnMapObjectBuildStarted { get; }
		Signal<IMapObject> EventOnMapObjectBuildFinished { get; }
		Signal<IMapObject> EventOnMapObjectBuildMoved { get; }
		
		Signal<IMapObject> EventOnBuildingRoadConnectionChanged { get; }

		/// <summary>
		/// Unlike the other signals, this one carries an Id alongside the object.
		/// </summary>
		Signal<Id<IMapObject>, IMapObject> EventOnCommitBuilding { get; }

		void OnInitOnMap(IMapObject prototype);

		// Инициализация таймеров для статуса постройки.
		void InitializeBuildingTimers();

		float BuildingPercentComplete { get; }

		void MountObject(Vector2F toVector2F);

		void CommitBuilding(Id<IMapObject> id);

		/// <summary>
		/// Local move that returns bool. The server's response to a move is handled separately by
		/// MoveMapObjectVerificated.
		/// </summary>
		bool MoveMapObject(Vector2F oldPosition, Vector2F newPosition);

		void UpgradeObject(bool withProducs = false);

		void RemoveMapObject();

		string GetMapIDString();

		void MoveMapObjectVerificated(MoveMapObjectResponce result);
	}
}
