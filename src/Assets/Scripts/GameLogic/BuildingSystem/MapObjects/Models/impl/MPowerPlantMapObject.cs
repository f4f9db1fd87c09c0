/*
 * Models a power plant that powers buildings in an area around it and keeps lists of the buildings
 * it covers. Switching the layout updates the plant at once and keeps at most one request to the
 * server in flight. When a reply arrives, the plant applies the server's covered and uncovered
 * lists, switches building power, updates happiness data and fires signals. Move replies go
 * through the same list update and energy refresh. Build replies apply the lists and only switch
 * listed buildings on.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using System;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Utilities;
using Newtonsoft.Json;


namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MPowerPlantMapObject : MapBuilding, IPowerPlantMapObject
    {
        #region fields

        /// <summary>
        /// Set while a layout request awaits its reply; it stops further requests from being sent.
        /// </summary>
        private bool isWaitingForAoeType;
        /// <summary>
        /// Records that the layout changed again during a pending request, so the reply triggers
        /// one more request.
        /// </summary>
        private bool isAnotherAoeSwitch;

        private readonly SignalOnPowerPlantAoeLayotChanged _eventOnPowerPlantAoeLayotChanged =
            new SignalOnPowerPlantAoeLayotChanged();

        private readonly SignalOnPowerPlantAoeLayotChangedVerificated _eventOnPowerPlantAoeLayotChangedVerificated =
            new SignalOnPowerPlantAoeLayotChangedVerificated();

        #endregion fields


        #region fields&properties

        [JsonProperty("electricity_distance_x")]
        public int PowerAreaX { get; set; }

        [JsonProperty("electricity_distance_y")]
        public int PowerAreaY { get; set; }

        [Inject] [JsonIgnore] public IEnergyData jEnergyData { get; set; }

        [JsonProperty("aoe_type")]
        public AoeLayout AoeLayoutType { get; set; }

        [JsonProperty("cover_buildings")]
        public List<Id<IMapObject>> CoveredBuildings { get; set; }

        [JsonProperty("uncover_buildings")]
        public List<Id<IMapObject>> UncoveredBuildings { get; set; }

        [Inject] public IHappinessData jHappinessData { get; set; }

        public SignalOnPowerPlantAoeLayotChanged EventOnPowerPlantAoeLayotChanged
        {
            get { return _eventOnPowerPlantAoeLayotChanged; }
        }

        public SignalOnPowerPlantAoeLayotChangedVerificated EventOnPowerPlantAoeLayotChangedVerificated
        {
            get { return _eventOnPowerPlantAoeLayotChangedVerificated; }
        }

        public void SwitchAoeLayout(AoeLayout newType)
        {
            if (!isWaitingForAoeType)
            {
                isWaitingForAoeType = true;
                // The reply lands in EnergyAoeChangedVerificated.
                jServerCommunicator.SwitchAoeLayoutType(GetMapIDString, newType, true, EnergyAoeChangedVerificated);
            }
            else
            {
                // Any number of switches made during a wait collapse into one follow-up request,
                // which sends whatever AoeLayoutType holds when the reply arrives.
                isAnotherAoeSwitch = true;
            }
            // Local state and the changed signal update right away, before the server confirms.
            AoeLayoutType = newType;

            EventOnPowerPlantAoeLayotChanged.Dispatch(this);
        }

        public void AddCoveredBuilding(IMapBuilding building)
        {
            if (CoveredBuildings == null)
            {
                CoveredBuildings = new List<Id<IMapObject>>();
            }
            // Keeps ids unique; the list is created on the first add.
            if (!CoveredBuildings.Contains(building.MapID))
            {
                CoveredBuildings.Add(building.MapID);
            }
        }

        public void RemoveCoveredBuilding(IMapBuilding building)
        {
            if (CoveredBuildings == null)
            {
                return;
            }
            // An id not in the list leaves it unchanged.
            CoveredBuildings.Remove(building.MapID);
        }

        protected virtual void EnergyAoeChangedVerificated(MoveMapObjectResponce result)
        {
            // Cleared first so that the follow-up SwitchAoeLayout below sends a request instead of
            // only setting the flag again.
            isWaitingForAoeType = false;
            if (isAnotherAoeSwitch)
            {
                isAnotherAoeSwitch = false;
                // Example: switching to A, then to B while A is pending, sends A and sets the
                // flag; A's reply then sends B. The rest of this method still applies A's reply.
                SwitchAoeLayout(AoeLayoutType);
            }
            UpdateWithServerModel(result.MapObject);
            Debug.Log($"MapBuilding {ObjectTypeID} was changed enyerg aoe");
            RefreshElectricity(result);
            // A positive IsHappinessEnabled counts as enabled.
            jHappinessData.UpdateData(this, result.IsHappinessEnabled > 0, result.HappinessConnectedBuildings, result.HappinessDisabledBuildings, result.EnergyСonnectedBuildings, result.EnergyDisconnectedBuildings, result.HappinessPercent);
           

            EventOnPowerPlantAoeLayotChangedVerificated.Dispatch(this);
            // Also announces the plant as a moved map object, after the layout signal.
            jSignalOnMovedMapObject.Dispatch(this);
        }

        #endregion fields&properties


        #region methods
        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.PowerPlant; }
            set { }
        }

        public override void InitFromPrototype(IMapObject prototype)
        {
            base.InitFromPrototype(prototype);
            var powerPlantMapObject = prototype as IPowerPlantMapObject;
            if (powerPlantMapObject != null)
            {
                // At this level, only the two area extents are taken from a prototype.
                PowerAreaX = powerPlantMapObject.PowerAreaX;
                PowerAreaY = powerPlantMapObject.PowerAreaY;
            }
        }

        [Inject]
        public SignalOnPowerPlantEnabled jSignalOnPowerPlantEnabled { get; set; }

        protected override void CopyMembersTo(IMapObject result)
        {
            base.CopyMembersTo(result);
            var resultPPlant = result as IPowerPlantMapObject;
            if (resultPPlant != null)
            {
                // Clones likewise receive only the two area extents at this level.
                resultPPlant.PowerAreaX = PowerAreaX;
                resultPPlant.PowerAreaY = PowerAreaY;
            }
        }

        public override object Clone()
        {
            IPowerPlantMapObject clone = Binder.GetInstance<IPowerPlantMapObject>();
            CopyMembersTo(clone);
            return clone;
        }

        /// <summary>
        /// Applies a build reply in order: covered lists first, then power on for each listed
        /// building in the map of the first sector id, then the base handling, then the enabled
        /// signal. Any exception is logged, and the remaining steps, the signal included, are
        /// skipped.
        /// </summary>
        protected override void BuildFinishVerificated(BuildingBuildResponce result)
        {
            try
            {
                UpdateWithServerModel(result.Building);
                if (result.EnergyEnabledBuildings != null)
                {
                    ICityMap map = jGameManager.CurrentUserCity.GetBusinessSectorById(SectorIds[0]);
                    foreach (var b in result.EnergyEnabledBuildings)
                    {
                        IBuildingWithElectricity building = map.GetMapObjectById(b) as IBuildingWithElectricity;
                        if (building == null)
                        {
                            // Ids that do not resolve to an electricity building are logged and
                            // skipped.
                            Debug.LogError($"{b.Value} is not an electricity building");
                            continue;
                        }
                        building.IsEnabledEnergy = true;
                    }
                }

                base.BuildFinishVerificated(result);
                
                jSignalOnPowerPlantEnabled.Dispatch(this, result);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Covered lists are applied before the base handling, and energy state after it.
        /// </summary>
        public override void MoveMapObjectVerificated(MoveMapObjectResponce result)
        {
            UpdateWithServerModel(result.MapObject);
            base.MoveMapObjectVerificated(result);
            RefreshElectricity(result);
        }

        /// <summary>
        /// Disconnections run before connections, so an id in both lists ends with power on.
        /// </summary>
        private void RefreshElectricity(MoveMapObjectResponce result)
        {
            ICityMap map = jGameManager.GetMap(SectorId);
            if (result.EnergyDisconnectedBuildings != null)
            {
                foreach (var b in result.EnergyDisconnectedBuildings)
                {
                    IBuildingWithElectricity building = map.GetMapObjectById(b) as IBuildingWithElectricity;
                    if (building == null)
                    {
                        Debug.LogError($"{b.Value} is not an electricity building");
                        continue;
                    }
                    building.IsEnabledEnergy = false;
                }
            }

            if (result.EnergyСonnectedBuildings != null)
            {
                foreach (var b in result.EnergyСonnectedBuildings)
                {
                    IBuildingWithElectricity building = map.GetMapObjectById(b) as IBuildingWithElectricity;
                    if (building == null)
                    {
                        Debug.LogError($"{b.Value} is not an electricity building");
                        continue;
                    }
                    building.IsEnabledEnergy = true;
                }
            }
        }

        /// <summary>
        /// The cast throws if the model is not a power plant. Covered runs before uncovered, so an
        /// id in both lists ends without this plant in its EnergyCoverBuildings.
        /// </summary>
        private void UpdateWithServerModel(IMapObject model)
        {
            var powerPlantModel = (IPowerPlantMapObject) model;
            UpdateCoveredBuildings(powerPlantModel.CoveredBuildings);
            UpdateUncoveredBuildings(powerPlantModel.UncoveredBuildings);
        }

        /// <summary>
        /// Adds this plant's MapID to each listed building's EnergyCoverBuildings without
        /// duplicates, then stores the given list object as CoveredBuildings.
        /// </summary>
        private void UpdateCoveredBuildings(List<Id<IMapObject>> buildings)
        {
            ICityMap cityMap = jGameManager.GetMap(SectorId);
            for (int i = 0; i < buildings.Count; i++)
            {
                var wasCovered = buildings[i];
                // The cast throws for an id whose object is not an IMapBuilding.
                IMapBuilding mapBuilding = (IMapBuilding)cityMap.GetMapObjectById(wasCovered);
                if (!mapBuilding.EnergyCoverBuildings.Contains(MapID))
                {
                    mapBuilding.EnergyCoverBuildings.Add(MapID);
                }
            }
            CoveredBuildings = buildings;
        }

        /// <summary>
        /// Mirrors UpdateCoveredBuildings: removes this plant from each listed building, then
        /// stores the list as UncoveredBuildings.
        /// </summary>
        private void UpdateUncoveredBuildings(List<Id<IMapObject>> buildings)
        {
            ICityMap cityMap = jGameManager.GetMap(SectorId);
            for (int i = 0; i < buildings.Count; i++)
            {
                var wasUncovered = buildings[i];
                IMapBuilding mapBuilding = (IMapBuilding) cityMap.GetMapObjectById(wasUncovered);
                if (mapBuilding.EnergyCoverBuildings.Contains(MapID))
                {
                    mapBuilding.EnergyCoverBuildings.Remove(MapID);
                }
            }
            UncoveredBuildings = buildings;
        }

        #endregion methods
    }
}
