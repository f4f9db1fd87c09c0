/*
 * Models a dwelling house that needs a road and happiness, holds a coin bank set from server data,
 * and tracks which food supply buildings cover it. Build and move responses, and
 * UpdateBankProperties, copy the bank fields and then diff the old and new covering lists.
 * Suppliers that were dropped remove this house, and new ones add it, before the new list is
 * stored and the bank update signal fires. Upgrades from level 1 are capped by the sector's city
 * hall limit on upgraded houses. Attention flags mark a non-empty bank, an affordable upgrade and
 * missing power for houses below level 1.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.Utilities;
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
	public class MDwellingHouseMapObject : BuildingNeedHappiness, IDwellingHouseMapObject
	{
		public override bool IsNeedRoad { get { return true; } }

		public override MapObjectintTypes MapObjectType
		{
			get { return MapObjectintTypes.DwellingHouse; }
			set { }
		}

		public override bool CanBeUpgraded
		{
			get
			{
				// Base rules come first; after that, a house in a sector without a city hall can
				// never upgrade.
				if (base.CanBeUpgraded)
				{
					var sectorMap = jGameManager.GetMap(SectorId);
					var cityHall = sectorMap.FindMapObject(MapObjectintTypes.CityHall) as ICityHall;
					if (cityHall == null)
					{
						return false;
					}
					// The upgraded house count comes from jGameManager, while the limit comes from
					// this sector's city hall.
					int currentDwellingAmount = jGameManager.UpgradedDwellingHousesAmount;
					int limit = cityHall.LimitDwelling;
					// While the city hall is mid-upgrade, the previous level's limit applies. For
					// example, a level 3 hall that is upgrading uses the level 2 model's
					// LimitDwelling, or keeps its own limit if that model is not an ICityHall.
					if (cityHall.Level > 0 && cityHall.IsUpgradingNow)
					{
						var lastLevelCityHall = jMapObjectsGenerator.GetMapObjectModel(cityHall.ObjectTypeID, cityHall.Level - 1) as ICityHall;
						if (lastLevelCityHall != null)
						{
							limit = lastLevelCityHall.LimitDwelling;
						}

					}

					// Only the step up from level 1 is capped. With 5 upgraded houses and a limit
					// of 5, a level 1 house cannot upgrade, while a level 2 house still can.
					return Level != 1 || currentDwellingAmount < limit;
				}
				return false;
			}
		}

		#region Json Properties
		[JsonProperty("max_population")]
		public int MaxPopulation { get; set; }

		[JsonProperty("bank")]
		public int Bank { get; set; }

		[JsonProperty("bank_per_second")]
		public float BankPerSecond { get; set; }

		[JsonProperty("food_building")]
		public List<FoodSupplyBooster> Boosters { get; set; }

		[JsonProperty("food_supply_cover")]
		public List<Id<IMapObject>> FoodSupplyBuildings { get; set; }
		#endregion

		#region Events

		public Signal<IDwellingHouseMapObject> EventOnBankPropertiesUpdated
		{
			get { return _eventOnBankPropertiesUpdated; }
		}

		#endregion

		private readonly Signal<IDwellingHouseMapObject> _eventOnBankPropertiesUpdated = new Signal<IDwellingHouseMapObject>();

		#region Public methods

		/// <summary>
		/// Only MaxPopulation is taken from the prototype; a prototype of another type gets just
		/// the base initialization.
		/// </summary>
		public override void InitFromPrototype(IMapObject prototype)
		{
			base.InitFromPrototype(prototype);
			var proto = prototype as IDwellingHouseMapObject;
			if (proto == null) return;
			MaxPopulation = proto.MaxPopulation;
		}

		public override object Clone()
		{
			IDwellingHouseMapObject result = Binder.GetInstance<IDwellingHouseMapObject>();
			CopyMembersTo(result);
			return result;
		}

		protected override void CopyMembersTo(IMapObject result)
		{
			base.CopyMembersTo(result);
			// This cast throws if result is not an MDwellingHouseMapObject. Bank and coverage
			// fields are not copied here.
			MDwellingHouseMapObject dwellingHouse = (MDwellingHouseMapObject)result;
			dwellingHouse.MaxPopulation = MaxPopulation;
		}

		protected override void BuildFinishVerificated(BuildingBuildResponce result)
		{
			// Server state is applied before the base handler runs, so that handler runs with the
			// bank fields and coverage already updated.
			UpdateWithServerModel(result.Building);
			base.BuildFinishVerificated(result);
		}

		public override void MoveMapObjectVerificated(MoveMapObjectResponce result)
		{
			UpdateWithServerModel(result.MapObject);
			base.MoveMapObjectVerificated(result);
		}

		protected override void AddTroubles(AttentionData data)
		{
			// base.AddTroubles is not called here, so only the flags below can be set by this
			// house.
			if (Bank > 0)
			{
				FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.Coin);
			}
			if (CanBeUpgraded && jPlayerProfile.PlayerResources.HasEnoughProductsForUpgrade(ProductsForUpgrade))
			{
				FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.ReadyForUpgrade);
			}
			// A house below level 1 with no free power at the global power station shows
			// Electricity in place of Road. The check is skipped when there is no global map.
			if (Level < 1 && jGameManager.GlobalCityMap != null && !jGameManager.GlobalCityMap.PowerStation.HasFreePower)
			{
				FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.Electricity);
				FlagsHelper.Unset(ref data.AttentionType, AttentionsTypes.Road);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Applies the same update as UpdateWithServerModel, but from a CoveredBuildingInfo, the
		/// payload type carried by CollectCoinsResponse.
		/// </summary>
		public void UpdateBankProperties(CoveredBuildingInfo info)
		{
			Bank = info.Bank;
			BankPerSecond = info.BankPerSecond;
			Boosters = info.Boosters;
			// Both the remove and the add diff against the old list, so it must stay in
			// FoodSupplyBuildings until both calls finish. For example, old [A,B] and new [B,C]
			// removes A, adds C and leaves B untouched.
			RemoveFoodSupplyBuildings(FoodSupplyBuildings, info.FoodSupplyBuildings);
			AddFoodSupplyBuildings(FoodSupplyBuildings, info.FoodSupplyBuildings);
			FoodSupplyBuildings = info.FoodSupplyBuildings;
			EventOnBankPropertiesUpdated.Dispatch(this);
		}

		private void UpdateWithServerModel(IMapObject model)
		{
			// The cast throws unless the server model is an IDwellingHouseMapObject.
			IDwellingHouseMapObject resultHouse = (IDwellingHouseMapObject)model;
			Bank = resultHouse.Bank;
			BankPerSecond = resultHouse.BankPerSecond;
			Boosters = resultHouse.Boosters;
			RemoveFoodSupplyBuildings(FoodSupplyBuildings, resultHouse.FoodSupplyBuildings);
			AddFoodSupplyBuildings(FoodSupplyBuildings, resultHouse.FoodSupplyBuildings);
			FoodSupplyBuildings = resultHouse.FoodSupplyBuildings;
			EventOnBankPropertiesUpdated.Dispatch(this);
		}

		private void RemoveFoodSupplyBuildings(List<Id<IMapObject>> oldBuildings, List<Id<IMapObject>> newBuildings)
		{
			if (oldBuildings == null)
			{
				return;
			}
			for (int i = 0; i < oldBuildings.Count; i++)
			{
				Id<IMapObject> oldId = oldBuildings[i];
				// A null new list means every old supplier drops this house.
				if (newBuildings == null || !newBuildings.Contains(oldId))
				{
					RemoveFoodSupplyBuilding(oldId);
				}
			}
		}

		private void RemoveFoodSupplyBuilding(Id<IMapObject> id)
		{
			// The cast assumes every id resolves to an ISupplyFoodMapBuilding on this house's
			// sector map.
			var building = (ISupplyFoodMapBuilding)jGameManager.GetMap(SectorId).GetMapObjectById(id);
			building.RemoveCoveredBuilding(this);
		}


		private void AddFoodSupplyBuildings(List<Id<IMapObject>> oldBuildings, List<Id<IMapObject>> newBuildings)
		{
			if (newBuildings == null)
			{
				return;
			}
			for (int i = 0; i < newBuildings.Count; i++)
			{
				Id<IMapObject> newId = newBuildings[i];
				// A null old list means every listed supplier adds this house.
				if (oldBuildings == null || !oldBuildings.Contains(newId))
				{
					AddFoodSupplyBuilding(newId);
				}
			}
		}

		private void AddFoodSupplyBuilding(Id<IMapObject> id)
		{
			var building = (ISupplyFoodMapBuilding)jGameManager.GetMap(SectorId).GetMapObjectById(id);
			building.AddCoveredBuilding(this);
		}
		#endregion
	}
}
