/*
 * Tracks a quest goal that is met once one building whose type id is BuildingTypeId covers at
 * least CoveredBuildingAmount buildings of the CoveredBuildingType category with its food supply,
 * happiness or electricity area. Configuration comes from server params or from a prototype, and
 * saved progress comes from server state. StartEvaluateCondition then subscribes to the
 * build-finished and moved-on-server signals. Each signalled building is handled either as the
 * covering building, whose coverage is counted, or as a covered building, whose linked covering
 * buildings are checked. Counting writes the shared _coveredBuildings field, which Description
 * shows, and the first success detaches the listeners and sets IsAchived.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.Utilities;
using System.Collections.Generic;
using UnityEngine;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// The injection framework fills the injected properties. The game manager resolves a sector's
    /// map, and the generator supplies a model of the required building type so its category can be
    /// read.
    /// </summary>
    public class CoverBuildingsWithAreaOfEffectCondition : Condition, ICoverBuildingsWithAreaOfEffectCondition
    {
        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public IMapObjectsGenerator jMapObjectsGenerator { get; set; }

        [Inject]
        public SignalBuildFinishVerificated jSignalBuildFinishVerificated { get; set; }

        [Inject]
        public SignalOnMovedMapObjectOnServer jSignalOnMovedMapObjectOnServer { get; set; }

        public CoverBuildingsWithAreaOfEffectCondition()
        {
        }

        /// <summary>
        /// Type id of the covering building, compared with == against each building's ObjectTypeID.
        /// It may be null, which GetConditionRequirement reports as 0.
        /// </summary>
        public Id<IMapObjectType> BuildingTypeId { get; set; }
        /// <summary>
        /// Category the covered buildings must have. It also decides whether a signalled building
        /// that is not of BuildingTypeId is treated as a covered building.
        /// </summary>
        public MapObjectintTypes CoveredBuildingType { get; set; }
        /// <summary>
        /// Target count. Each check succeeds when its count is at least this value, so 0 is met by
        /// any functional covering building of the right type.
        /// </summary>
        public int CoveredBuildingAmount { get; set; }

        /// <summary>
        /// Holds the count from the most recent evaluation and is reset to 0 at the start of each
        /// counting pass. It is the figure for the last building or sector examined, not a sum: one
        /// covering building with 3 houses followed by another with 2 leaves 2.
        /// InitServerStatesData can also load it from server state.
        /// </summary>
        private int _coveredBuildings = 0;

        public override string Description
        {
            get
            {
                // Progress is clamped to 0..CoveredBuildingAmount for display, so 7 counted with 5
                // required shows as 5 of 5. The format arguments are progress, target, covered
                // category text and covering building text, in that order.
                return LocalizationUtils.SafeFormat(base.Description, Mathf.Clamp(_coveredBuildings, 0, CoveredBuildingAmount), CoveredBuildingAmount, LocalizationUtils.GetMapObjectTypeText(CoveredBuildingType), LocalizationUtils.GetBuildingText(BuildingTypeId));
            }
        }

        /// <summary>
        /// Reads value_1 as the building type id, value_2 as the covered category enum value and
        /// value_3 as the target count. A key that is missing or not an integer leaves its property
        /// unchanged.
        /// </summary>
        public override void InitServerBalanceData()
        {
            int buildingTypeIdValue;
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out buildingTypeIdValue))
            {
                BuildingTypeId = buildingTypeIdValue;
            }

            int coveredBuildingType;
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out coveredBuildingType))
            {
                CoveredBuildingType = (MapObjectintTypes)coveredBuildingType;
            }

            int coveredBuildingAmount;

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_3"), out coveredBuildingAmount))
            {
                CoveredBuildingAmount = coveredBuildingAmount;
            }
        }

        public override void InitServerStatesData()
        {
            // Base state is loaded first. value_1 and value_2 are read again as configuration, but
            // here value_3 is saved progress and goes into _coveredBuildings instead of the
            // target.
            base.InitServerStatesData();

            int buildingTypeIdValue;

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out buildingTypeIdValue))
            {
                BuildingTypeId = buildingTypeIdValue;
            }

            int coveredBuildingType;

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out coveredBuildingType))
            {
                CoveredBuildingType = (MapObjectintTypes)coveredBuildingType;
            }

            int coveredBuildingAmount;

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_3"), out coveredBuildingAmount))
            {
                _coveredBuildings = coveredBuildingAmount;
            }
        }

        /// <summary>
        /// No local state is read. Progress comes only from server state or from counting when
        /// signals arrive.
        /// </summary>
        public override void InitLocalStateData()
        {

        }

        /// <summary>
        /// Copies only the three configuration properties from a prototype of the same interface;
        /// _coveredBuildings is not copied. A prototype of another condition type receives only the
        /// base copy.
        /// </summary>
        public override void InitFromPrototype(ICondition condition)
        {
            base.InitFromPrototype(condition);
            ICoverBuildingsWithAreaOfEffectCondition target = condition as ICoverBuildingsWithAreaOfEffectCondition;

            if (target != null)
            {
                BuildingTypeId = target.BuildingTypeId;
                CoveredBuildingType = target.CoveredBuildingType;
                CoveredBuildingAmount = target.CoveredBuildingAmount;
            }
        }

        protected override ICondition GetNewConditionInstance
        {
            // New instances are taken from the injection binder so that their injected signals and
            // services are filled in.
            get { return jInjectionBinder.GetInstance<ICoverBuildingsWithAreaOfEffectCondition>(); }
        }

        /// <summary>
        /// Works like InitFromPrototype in the other direction: it pushes configuration into the
        /// target, but not progress.
        /// </summary>
        protected override void CopyMembers(ICondition target)
        {
            base.CopyMembers(target);
            ICoverBuildingsWithAreaOfEffectCondition td = target as ICoverBuildingsWithAreaOfEffectCondition;

            if (td != null)
            {
                td.BuildingTypeId = BuildingTypeId;
                td.CoveredBuildingType = CoveredBuildingType;
                td.CoveredBuildingAmount = CoveredBuildingAmount;
            }
        }

        public override Requirement GetConditionRequirement()
        {
            // A null BuildingTypeId is reported as 0. The third argument is always 0 here, so no
            // progress is passed.
            return new Requirement((BuildingTypeId == null) ? 0 : BuildingTypeId.Value, CoveredBuildingAmount, 0);
        }

        /// <summary>
        /// Subscribes only while the goal is unmet, so an achieved condition never listens.
        /// </summary>
        public override void StartEvaluateCondition()
        {
            if (IsAchived == false)
            {
                AddListeners();
            }
        }

        /// <summary>
        /// Shared handler for both signals. If an event still arrives after success, the IsAchived
        /// check returns early. Listeners are removed before the flag is set.
        /// </summary>
        private void Evaluate(IMapObject obj)
        {
            if (IsAchived)
            {
                return;
            }

            // Objects that are not an IMapBuilding become null here and are rejected in
            // IsAchievedByBuilding.
            if (IsAchievedByBuilding(obj as IMapBuilding))
            {
                RemoveListeners();
                IsAchived = true;
            }
        }

        /// <summary>
        /// Non-functional buildings are rejected first. If ObjectTypeID equals BuildingTypeId, the
        /// building is the covering one and its own coverage is counted. Otherwise a building of
        /// CoveredBuildingType has the buildings covering it checked. The type-id test comes first,
        /// so a building matching both is handled only as the covering one.
        /// </summary>
        private bool IsAchievedByBuilding(IMapBuilding building)
        {
            if (building == null || building.IsFunctional() == false)
            {
                return false;
            }

            if (building.ObjectTypeID == BuildingTypeId)
            {
                return IsAchievedInAreaOfEffectBuilding(building);
            }
            else if (building.MapObjectType == CoveredBuildingType)
            {
                return IsAchievedWithCoveredBuilding(building);
            }

            return false;
        }

        private bool IsAchievedInAreaOfEffectBuilding(IMapBuilding building)
        {

            // The covering building's category chooses which coverage list is read. Any category
            // other than these three yields false.
            switch (building.MapObjectType)
            {
                case MapObjectintTypes.SupplyFood:
                    return IsAchievedInFoodSupply(building as ISupplyFoodMapBuilding);
                case MapObjectintTypes.EntertainmentBuilding:
                    return IsAchievedInHappiness(building as IEntertainmentBuilding);
                case MapObjectintTypes.PowerPlant:
                    return IsAchievedInElectricity(building as IPowerPlantMapObject);
            }

            return false;
        }

        /// <summary>
        /// Counts dwelling houses in the coverage list that match CoveredBuildingType, have Level
        /// above 0 and are functional. Example: 4 listed houses with one at level 0 and a target of
        /// 3 gives a count of 3 and returns true. The type-id and functional checks repeat the
        /// caller's because IsAchievedWithDwellingHouse also calls this method directly.
        /// </summary>
        private bool IsAchievedInFoodSupply(ISupplyFoodMapBuilding supplyFoodMapBuilding)
        {
            if (supplyFoodMapBuilding.ObjectTypeID != BuildingTypeId || supplyFoodMapBuilding.IsFunctional() == false)
            {
                return false;
            }

            // Covered ids are resolved against the map of the covering building's own sector.
            ICityMap map = jGameManager.GetMap(supplyFoodMapBuilding.SectorId);

            _coveredBuildings = 0;
            if (supplyFoodMapBuilding.CoveredBuildings != null)
            {
                for (int i = 0; i < supplyFoodMapBuilding.CoveredBuildings.Count; i++)
                {
                    // Food coverage entries carry the id in BuildingId, while the happiness and
                    // power lists hold the ids directly.
                    CoveredBuildingInfo coveredBuildingInfo = supplyFoodMapBuilding.CoveredBuildings[i];
                    IDwellingHouseMapObject building = map.GetMapObjectById(coveredBuildingInfo.BuildingId) as IDwellingHouseMapObject;

                    if (building.MapObjectType == CoveredBuildingType && building.Level > 0 && building.IsFunctional())
                    {
                        _coveredBuildings++;
                    }
                }
            }

            return _coveredBuildings >= CoveredBuildingAmount;
        }

        /// <summary>
        /// Same count as the food case, run over the happiness coverage list.
        /// </summary>
        private bool IsAchievedInHappiness(IEntertainmentBuilding entertainmentBuilding)
        {
            if (entertainmentBuilding.ObjectTypeID != BuildingTypeId || entertainmentBuilding.IsFunctional() == false)
            {
                return false;
            }
            ICityMap map = jGameManager.GetMap(entertainmentBuilding.SectorId);

            _coveredBuildings = 0;

            if (entertainmentBuilding.CoveredBuildings != null)
            {
                for (int i = 0; i < entertainmentBuilding.CoveredBuildings.Count; i++)
                {
                    Id<IMapObject> coveredBuildingInfo = entertainmentBuilding.CoveredBuildings[i];
                    IDwellingHouseMapObject building = map.GetMapObjectById(coveredBuildingInfo) as IDwellingHouseMapObject;

                    if (building.MapObjectType == CoveredBuildingType && building.Level > 0 && building.IsFunctional())
                    {
                        _coveredBuildings++;
                    }
                }
            }

            return _coveredBuildings >= CoveredBuildingAmount;
        }

        /// <summary>
        /// Power coverage counts any functional IMapBuilding of CoveredBuildingType with no level
        /// test, so buildings other than dwelling houses can qualify.
        /// </summary>
        private bool IsAchievedInElectricity(IPowerPlantMapObject powerPlantMapObject)
        {
            if (powerPlantMapObject.ObjectTypeID != BuildingTypeId || powerPlantMapObject.IsFunctional() == false)
            {
                return false;
            }
            ICityMap map = jGameManager.GetMap(powerPlantMapObject.SectorId);

            _coveredBuildings = 0;
            if (powerPlantMapObject.CoveredBuildings != null)
            {
                for (int i = 0; i < powerPlantMapObject.CoveredBuildings.Count; i++)
                {
                    Id<IMapObject> coveredBuildingInfo = powerPlantMapObject.CoveredBuildings[i];
                    IMapBuilding building = map.GetMapObjectById(coveredBuildingInfo) as IMapBuilding;

                    if (building.MapObjectType == CoveredBuildingType && building.IsFunctional())
                    {
                        _coveredBuildings++;
                    }
                }
            }

            return _coveredBuildings >= CoveredBuildingAmount;
        }

        /// <summary>
        /// A covered dwelling house is checked through its food and happiness links; any other
        /// covered category is checked through its energy links.
        /// </summary>
        private bool IsAchievedWithCoveredBuilding(IMapBuilding building)
        {
            if (building.MapObjectType == MapObjectintTypes.DwellingHouse)
            {
                return IsAchievedWithDwellingHouse(building as IDwellingHouseMapObject);
            }
            else
            {
                return IsAchivedWithElectrifiedBuilding(building);
            }
        }

        /// <summary>
        /// Reads the model of BuildingTypeId to learn which kind of coverage matters, then checks
        /// each linked covering building of that kind. The first one whose own count reaches the
        /// target succeeds. Only food supply and entertainment are handled, so with a power plant
        /// goal a dwelling-house event returns false. Each check recounts from zero, so after a
        /// failing pass _coveredBuildings holds the last linked building's count.
        /// </summary>
        private bool IsAchievedWithDwellingHouse(IDwellingHouseMapObject dwellingHouseMapObject)
        {
            ICityMap map = jGameManager.GetMap(dwellingHouseMapObject.SectorId);

            IMapObject axMapObject = jMapObjectsGenerator.GetMapObjectModel(BuildingTypeId, 0);

            if (axMapObject.MapObjectType == MapObjectintTypes.SupplyFood)
            {
                if (dwellingHouseMapObject.FoodSupplyBuildings != null)
                {
                    for (int i = 0; i < dwellingHouseMapObject.FoodSupplyBuildings.Count; i++)
                    {
                        Id<IMapObject> foodSupplyBuildingId = dwellingHouseMapObject.FoodSupplyBuildings[i];

                        // Links that resolve to nothing, or to another kind of building, fail the
                        // null check and are skipped.
                        ISupplyFoodMapBuilding building = map.GetMapObject(foodSupplyBuildingId) as ISupplyFoodMapBuilding;

                        if (building != null && IsAchievedInFoodSupply(building))
                        {
                            return true;
                        }
                    }
                }
            }
            else if (axMapObject.MapObjectType == MapObjectintTypes.EntertainmentBuilding)
            {
                if (dwellingHouseMapObject.HappinessCoverBuildings != null)
                {
                    for (int i = 0; i < dwellingHouseMapObject.HappinessCoverBuildings.Count; i++)
                    {
                        Id<IMapObject> happinessCoveredBuildingId = dwellingHouseMapObject.HappinessCoverBuildings[i];

                        IEntertainmentBuilding building = map.GetMapObject(happinessCoveredBuildingId) as IEntertainmentBuilding;

                        if (building != null && IsAchievedInHappiness(building))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks each power plant linked through EnergyCoverBuildings and succeeds on the first
        /// one whose coverage count reaches the target.
        /// </summary>
        private bool IsAchivedWithElectrifiedBuilding(IMapBuilding mapBuilding)
        {
            ICityMap map = jGameManager.GetMap(mapBuilding.SectorId);

            if (mapBuilding.EnergyCoverBuildings != null)
            {
                for (int i = 0; i < mapBuilding.EnergyCoverBuildings.Count; i++)
                {
                    Id<IMapObject> batteryCoveredBuildingId = mapBuilding.EnergyCoverBuildings[i];

                    IPowerPlantMapObject building = map.GetMapObject(batteryCoveredBuildingId) as IPowerPlantMapObject;

                    if (building != null && IsAchievedInElectricity(building))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks every sector listed on the model of BuildingTypeId and succeeds on the first
        /// sector with enough coverage. The model's category selects the counting rule.
        /// </summary>
        private bool IsAchievedGlobally()
        {
            IMapObject axMapObject = jMapObjectsGenerator.GetMapObjectModel(BuildingTypeId, 0);

            for (int i = 0; i < axMapObject.SectorIds.Count; i++)
            {
                Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector> sectorId = axMapObject.SectorIds[i];

                if (IsAchievedInSector(sectorId, axMapObject.MapObjectType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects all objects of CoveredBuildingType in the sector's map and counts them by the
        /// covering category. A null list or an unhandled category gives false.
        /// </summary>
        private bool IsAchievedInSector(Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector> sectorId, MapObjectintTypes coverBuildingType)
        {
            ICityMap map = jGameManager.GetMap(sectorId);

            List<IMapObject> axMapObjects = map.FindAllMapObjects(CoveredBuildingType);

            if (axMapObjects != null)
            {
                switch (coverBuildingType)
                {
                    case MapObjectintTypes.SupplyFood:
                        return IsEnoughFoodSupplyCoveredBuildings(map, axMapObjects);
                    case MapObjectintTypes.EntertainmentBuilding:
                        return IsEnoughHappinessCoveredBuildings(map, axMapObjects);
                    case MapObjectintTypes.PowerPlant:
                        return IsEnoughElectricityCoveredBuildings(map, axMapObjects);

                }
            }

            return false;
        }

        /// <summary>
        /// Counts (house, food building) pairs rather than houses: a functional level 1 house
        /// linked to two functional food buildings of BuildingTypeId adds 2. A house at level 0 or
        /// not functional adds nothing for any of its links.
        /// </summary>
        private bool IsEnoughFoodSupplyCoveredBuildings(ICityMap map, List<IMapObject> buildings)
        {
            _coveredBuildings = 0;

            for (int i = 0; i < buildings.Count; i++)
            {
                IDwellingHouseMapObject building = buildings[i] as IDwellingHouseMapObject;

                if (building != null)
                {
                    if (building.FoodSupplyBuildings != null)
                    {
                        for (int j = 0; j < building.FoodSupplyBuildings.Count; j++)
                        {
                            Id<IMapObject> foodSupplyBuildingId = building.FoodSupplyBuildings[j];

                            ISupplyFoodMapBuilding foodSupplyBuilding = map.GetMapObject(foodSupplyBuildingId) as ISupplyFoodMapBuilding;

                            if (foodSupplyBuilding != null &&
                                foodSupplyBuilding.ObjectTypeID == BuildingTypeId &&
                                foodSupplyBuilding.IsFunctional() &&
                                building.Level > 0 &&
                                building.IsFunctional())
                            {
                                _coveredBuildings++;
                            }
                        }
                    }
                }
            }

            return _coveredBuildings >= CoveredBuildingAmount;
        }

        /// <summary>
        /// Uses the same pair counting as the food case, over each house's happiness links.
        /// </summary>
        private bool IsEnoughHappinessCoveredBuildings(ICityMap map, List<IMapObject> buildings)
        {
            _coveredBuildings = 0;

            for (int i = 0; i < buildings.Count; i++)
            {
                IDwellingHouseMapObject building = buildings[i] as IDwellingHouseMapObject;

                if (building != null)
                {
                    if (building.HappinessCoverBuildings != null)
                    {
                        for (int j = 0; j < building.HappinessCoverBuildings.Count; j++)
                        {
                            Id<IMapObject> entertainmentBuildingId = building.HappinessCoverBuildings[j];

                            IEntertainmentBuilding entertainmentBuilding = map.GetMapObject(entertainmentBuildingId) as IEntertainmentBuilding;

                            if (entertainmentBuilding != null &&
                                entertainmentBuilding.ObjectTypeID == BuildingTypeId &&
                                entertainmentBuilding.IsFunctional() &&
                                building.Level > 0 &&
                                building.IsFunctional())
                            {
                                _coveredBuildings++;
                            }
                        }
                    }
                }
            }

            return _coveredBuildings >= CoveredBuildingAmount;
        }

        /// <summary>
        /// Pair counting over energy links for any building, with no level test.
        /// </summary>
        private bool IsEnoughElectricityCoveredBuildings(ICityMap map, List<IMapObject> buildings)
        {
            _coveredBuildings = 0;

            for (int i = 0; i < buildings.Count; i++)
            {
                IMapBuilding building = buildings[i] as IMapBuilding;

                if (building != null)
                {
                    if (building.EnergyCoverBuildings != null)
                    {
                        for (int j = 0; j < building.EnergyCoverBuildings.Count; j++)
                        {
                            Id<IMapObject> electricityBuildingId = building.EnergyCoverBuildings[j];

                            IPowerPlantMapObject electricityBuilding = map.GetMapObject(electricityBuildingId) as IPowerPlantMapObject;

                            if (electricityBuilding != null &&
                                electricityBuilding.ObjectTypeID == BuildingTypeId &&
                                electricityBuilding.IsFunctional() &&
                                building.IsFunctional())
                            {
                                _coveredBuildings++;
                            }
                        }
                    }
                }
            }

            return _coveredBuildings >= CoveredBuildingAmount;
        }

        /// <summary>
        /// Both signals feed the same handler, so finishing a building and moving one on the server
        /// both trigger a re-evaluation.
        /// </summary>
        private void AddListeners()
        {
            jSignalBuildFinishVerificated.AddListener(OnBuildFinishVerificated);
            jSignalOnMovedMapObjectOnServer.AddListener(OnMovedMapObjectOnServer);
        }

        private void RemoveListeners()
        {
            jSignalBuildFinishVerificated.RemoveListener(OnBuildFinishVerificated);
            jSignalOnMovedMapObjectOnServer.RemoveListener(OnMovedMapObjectOnServer);
        }

        private void OnBuildFinishVerificated(IMapObject obj)
        {
            Evaluate(obj);
        }

        private void OnMovedMapObjectOnServer(IMapObject obj)
        {
            Evaluate(obj);
        }
    }
}
