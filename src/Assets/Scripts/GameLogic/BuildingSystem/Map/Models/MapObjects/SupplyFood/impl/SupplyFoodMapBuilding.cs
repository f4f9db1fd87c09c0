/*
 * Models a food-supply building on the town map that needs a road, carries JSON-mapped supply-area
 * and layout settings, and tracks which dwelling houses it covers. Server responses for build,
 * move and layout switch all go through UpdateWithServerModel. That method replaces the covered
 * list, pushes bank data from both covered and uncovered entries onto the matching dwelling
 * houses, and swaps in new food-supply info. AddCoveredBuilding and RemoveCoveredBuilding edit the
 * lists locally, and removed entries move into UncoveredBuildings.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Newtonsoft.Json;
using strange.framework.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood
{
    public class SupplyFoodMapBuilding : MapBuilding, ISupplyFoodMapBuilding
    {
        /// <summary>
        /// Created once per building and exposed read-only, so subscribers keep the same signal for
        /// the object's lifetime; SwitchAoeLayout dispatches it.
        /// </summary>
        private readonly SignalOnSupplyFoodAoeLayotChanged _signalOnSupplyFoodAoeLayotChanged = new SignalOnSupplyFoodAoeLayotChanged();

        public SupplyFoodMapBuilding()
        {
        }

        public override bool IsNeedRoad { get { return true; } }

        public SignalOnSupplyFoodAoeLayotChanged SignalOnSupplyFoodAoeLayotChanged
        {
            get { return _signalOnSupplyFoodAoeLayotChanged; }
        }

        /// <summary>
        /// Fixed to SupplyFood and kept out of JSON; the empty setter discards any assigned value,
        /// so copies and deserialization cannot change the type.
        /// </summary>
        [JsonIgnore]
        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.SupplyFood; }
            set { }
        }

        [JsonProperty("distance_x")]
        public float SupplyAreaX { get; set; }

        [JsonProperty("distance_y")]
        public float SupplyAreaY { get; set; }

        [JsonProperty("aoe_type")]
        public AoeLayout AoeLayoutType { get; set; }

        [JsonProperty("max_timer")]
        public int MaxSupplyTimerValue { get; set; }

        [JsonProperty("cover_buildings")]
        public List<CoveredBuildingInfo> CoveredBuildings { get; set; }

        [JsonProperty("uncover_buildings")]
        public List<CoveredBuildingInfo> UncoveredBuildings { get; set; }


        [JsonProperty("food_supply_info")]
        public ISupplyFoodInfo FoodSupplyInfo { get; set; }

        /// <summary>
        /// If the prototype is not a supply-food building, only the base fields are set; otherwise
        /// the area sizes and timer maximum are copied, while layout, covered lists and supply info
        /// stay as they are.
        /// </summary>
        public override void InitFromPrototype(IMapObject prototype)
        {
            base.InitFromPrototype(prototype);
            var supply = prototype as ISupplyFoodMapBuilding;
            if (supply == null)
                return;

            SupplyAreaX = supply.SupplyAreaX;
            SupplyAreaY = supply.SupplyAreaY;
            MaxSupplyTimerValue = supply.MaxSupplyTimerValue;
        }

        public override object Clone()
        {
            var result = Binder.GetInstance<ISupplyFoodMapBuilding>();
            CopyMembersTo(result);
            return result;
        }

        /// <summary>
        /// Copies the same three settings as InitFromPrototype; the cast throws if result is not an
        /// ISupplyFoodMapBuilding, and Clone meets this by resolving that interface.
        /// </summary>
        protected override void CopyMembersTo(IMapObject result)
        {
            base.CopyMembersTo(result);

            var supply = (ISupplyFoodMapBuilding)result;
            supply.SupplyAreaX = SupplyAreaX;
            supply.SupplyAreaY = SupplyAreaY;
            supply.MaxSupplyTimerValue = MaxSupplyTimerValue;
        }

	    /// <summary>
	    /// Server state is applied before the base handler runs.
	    /// </summary>
	    protected override void BuildFinishVerificated(BuildingBuildResponce result)
        {
            UpdateWithServerModel(result.Building);
            base.BuildFinishVerificated(result);
        }

        public override void MoveMapObjectVerificated(MoveMapObjectResponce result)
        {
            UpdateWithServerModel(result.MapObject);
            base.MoveMapObjectVerificated(result);
        }

        /// <summary>
        /// The new layout is stored and signalled at once, before the server answers; when the
        /// response arrives, SupplyFoodChangedVerificated refreshes the covered data from the
        /// server model.
        /// </summary>
        public void SwitchAoeLayout(AoeLayout newType)
        {
            jServerCommunicator.SwitchAoeLayoutType(GetMapIDString, newType, false, SupplyFoodChangedVerificated);
            AoeLayoutType = newType;
            SignalOnSupplyFoodAoeLayotChanged.Dispatch(this);
        }
        
        /// <summary>
        /// Reuses the move response shape and the moved-object signal, so listeners for moved
        /// objects also see layout changes.
        /// </summary>
        private void SupplyFoodChangedVerificated(MoveMapObjectResponce result)
        {
            Debug.Log(string.Format("MapBuilding {0} was changed supply food aoe", ObjectTypeID), true);
            UpdateWithServerModel(result.MapObject);
            jSignalOnMovedMapObject.Dispatch(this);
        }

        /// <summary>
        /// Linear scan of CoveredBuildings by map id; a null list counts as covering nothing.
        /// </summary>
        public bool Covers(Id<IMapObject> mapId)
        {
            if (CoveredBuildings != null)
            {
                for (int i = 0; i < CoveredBuildings.Count; i++)
                {
                    var building = CoveredBuildings[i];
                    if (building.BuildingId == mapId)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The houses are updated first, then the given list itself becomes CoveredBuildings;
        /// passing null skips the house update and sets the list to null.
        /// </summary>
        public void UpdateCoveredBuildings(List<CoveredBuildingInfo> buildings)
        {
            UpdateDwellingHouses(buildings);
            CoveredBuildings = buildings;
        }

        /// <summary>
        /// The previous info is disposed before it is replaced; info must not be null because Init
        /// is called on it.
        /// </summary>
        public void UpdateFoodSupplyInfo(ISupplyFoodInfo info)
        {
            if (FoodSupplyInfo != null)
                FoodSupplyInfo.Dispose();

            FoodSupplyInfo = info;
            FoodSupplyInfo.Init();
        }

        /// <summary>
        /// Upsert by map id: an existing entry gets the house's current bank, rate, boosters and
        /// supply list, otherwise a new entry is appended, so this method never adds a house twice.
        /// </summary>
        public void AddCoveredBuilding(IDwellingHouseMapObject building)
        {
            if (CoveredBuildings == null)
                CoveredBuildings = new List<CoveredBuildingInfo>();

            for (int i = 0; i < CoveredBuildings.Count; i++)
            {
                var info = CoveredBuildings[i];
                if (info.BuildingId == building.MapID)
                {
                    info.Bank = building.Bank;
                    info.BankPerSecond = building.BankPerSecond;
                    info.Boosters = building.Boosters;
                    info.FoodSupplyBuildings = building.FoodSupplyBuildings;
                    return;
                }
            }
            var newInfo = new CoveredBuildingInfo()
            {
                BuildingId = building.MapID,
                Bank = building.Bank,
                BankPerSecond = building.BankPerSecond,
                Boosters = building.Boosters,
                FoodSupplyBuildings = building.FoodSupplyBuildings
            };
            CoveredBuildings.Add(newInfo);
            
        }

        public void RemoveCoveredBuilding(IDwellingHouseMapObject building)
        {
            if (CoveredBuildings == null)
                return;

            // If several entries share the id, the loop keeps the last one; only that entry is
            // removed and moved into UncoveredBuildings.
            CoveredBuildingInfo found = null;
            for (int i = 0; i < CoveredBuildings.Count; i++)
            {
                var info = CoveredBuildings[i];
                if (info.BuildingId == building.MapID)
                    found = info;
            }
            if (found != null)
            {
                CoveredBuildings.Remove(found);
                if (UncoveredBuildings == null)
                    UncoveredBuildings = new List<CoveredBuildingInfo>();

                UncoveredBuildings.Add(found);
            }
        }

        /// <summary>
        /// Throws InvalidCastException for a model that is not a supply-food building. Uncovered
        /// entries only update their houses; UncoveredBuildings on this object is not replaced.
        /// </summary>
        private void UpdateWithServerModel(IMapObject model)
        {
            var result = (ISupplyFoodMapBuilding) model;
            UpdateCoveredBuildings(result.CoveredBuildings);
            UpdateDwellingHouses(result.UncoveredBuildings);
            UpdateFoodSupplyInfo(result.FoodSupplyInfo);
        }

        /// <summary>
        /// Looks up each id on the Town sector map; ids that are missing, or that are not dwelling
        /// houses, are skipped silently.
        /// </summary>
        private void UpdateDwellingHouses(List<CoveredBuildingInfo> buildings)
        {
            if (buildings == null)
                return;

            var map = jGameManager.GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId());
            for (int i = 0; i < buildings.Count; i++)
            {
                var info = buildings[i];
                var building = map.GetMapObjectById(info.BuildingId) as IDwellingHouseMapObject;
                if (building != null)
                {
                    building.UpdateBankProperties(info);
                }
            }
        }
    }

    /// <summary>
    /// One covered dwelling house as sent by the server: its bank figures, its boosters and the
    /// supply buildings that cover it.
    /// </summary>
    public class CoveredBuildingInfo
    {
        [JsonProperty("building_map_id")]
        public Id<IMapObject> BuildingId { get; set; }

        [JsonProperty("bank")]
        public int Bank { get; set; }

        [JsonProperty("bank_per_second")]
        public float BankPerSecond { get; set; }

        [JsonProperty("food_building")]
        public List<FoodSupplyBooster> Boosters { get; set; }

        [JsonProperty("food_supply_cover")]
        public List<Id<IMapObject>> FoodSupplyBuildings { get; set; }
    }

    public class FoodSupplyBooster
    {
        [JsonProperty("id")]
        public Id<IMapObject> FoodSupplyBuildingId { get; set; }

        [JsonProperty("start")]
        public long StartTime { get; set; }

        [JsonProperty("end")]
        public long EndTime { get; set; }

        /// <summary>
        /// Derived and not serialized: start 100 and end 160 give 60, in whatever unit the server
        /// timestamps use.
        /// </summary>
        [JsonIgnore]
        public long Duration { get { return EndTime - StartTime; } }
    }
}
