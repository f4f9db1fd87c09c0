/*
 * Models a building that needs happiness from producer buildings and mirrors the server's record
 * of which producers cover it. After a build or move is confirmed, SyncServerModel diffs the old
 * and new producer id lists. Dropped producers forget this building, new ones record it, and then
 * the server list and connected flag are stored. The connected setter raises a per-building
 * signal, and a confirmed build also raises the shared happiness-changed signal with the server's
 * percentage.
 */
using System;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using Assets.LanraRa.Utilities;


namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness
{
    public class BuildingNeedHappiness : Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.MapBuilding, IBuildingNeedHappiness
    {
        private readonly Signal<bool> _eventOnBuildingHappinessChanged = new Signal<bool>();

        [Inject]
        public SignalOnBuildingHappinessChanged jSignalOnBuildingHappinessChanged { get; set; }

        /// <summary>
        /// Ids of the producers whose area covers this building.
        /// </summary>
        [JsonProperty("happiness_cover")]
        public List<Id<IMapObject>> HappinessCoverBuildings { get; set; }

        /// <summary>
        /// Deserialization writes this private property directly, so loading never raises the
        /// change signal.
        /// </summary>
        [JsonProperty("happiness_connected")]
        private bool _isHappinessConnected { get; set; }
        public bool IsHappinessConnected
        {
            get { return _isHappinessConnected; }
            set
            {
                var isChanged = _isHappinessConnected != value;
                _isHappinessConnected = value;
                // Fires on any change and also on every false assignment: true→true stays silent,
                // but false→false still dispatches.
                if (isChanged || !value)
                {
                    EventOnBuildingHappinessChanged.Dispatch(_isHappinessConnected);
                }
            }
        }

        public Signal<bool> EventOnBuildingHappinessChanged
        {
            get { return _eventOnBuildingHappinessChanged; }
        }

        /// <summary>
        /// Sync runs before the base handler, and the shared signal goes out last with the server's
        /// happiness percentage.
        /// </summary>
        protected override void BuildFinishVerificated(BuildingBuildResponce result)
        {
            SyncServerModel(result.Building as IBuildingNeedHappiness);
            base.BuildFinishVerificated(result);

            jSignalOnBuildingHappinessChanged.Dispatch(result.Building, result.HappinessPercent);
        }

        public override void MoveMapObjectVerificated(MoveMapObjectResponce result)
        {
            SyncServerModel(result.MapObject as IBuildingNeedHappiness);
            base.MoveMapObjectVerificated(result);
        }

        private void SyncServerModel(IBuildingNeedHappiness model)
        {
            // A null model, including a server object of another type, leaves the local state
            // unchanged.
            if (model == null) return;

            // Removal runs before addition. For example, old {1,2} and new {2,3} make producer 1
            // drop this building and producer 3 add it, while producer 2 is left alone.
            RemoveHappinessBuildings(HappinessCoverBuildings, model.HappinessCoverBuildings);
            AddHappinessBuildings(HappinessCoverBuildings, model.HappinessCoverBuildings);
            HappinessCoverBuildings = model.HappinessCoverBuildings;

            IsHappinessConnected = model.IsHappinessConnected;
        }

        private void RemoveHappinessBuildings(List<Id<IMapObject>> oldBuildings, List<Id<IMapObject>> newBuildings)
        {
            if (oldBuildings == null) return;

            var gameMap = jGameManager.GetMap(SectorId);
            for (var i = 0; i < oldBuildings.Count; i++)
            {
                var oldBuildingId = oldBuildings[i];
                // Each dropped id must resolve to a producer on this sector's map; otherwise the
                // cast or the call fails.
                if (newBuildings == null || !newBuildings.Contains(oldBuildingId))
                {
                    var oldBuilding = (IBuildingProduceHappiness)gameMap.GetMapObjectById(oldBuildingId);
                    oldBuilding.RemoveCoveredBuilding(this);
                }
            }
        }

        private void AddHappinessBuildings(List<Id<IMapObject>> oldBuildings, List<Id<IMapObject>> newBuildings)
        {
            if (newBuildings == null) return;

            var gameMap = jGameManager.GetMap(SectorId);
            for (var i = 0; i < newBuildings.Count; i++)
            {
                var newBuildingId = newBuildings[i];
                if (oldBuildings == null || !oldBuildings.Contains(newBuildingId))
                {
                    var oldBuilding = (IBuildingProduceHappiness)gameMap.GetMapObjectById(newBuildingId);
                    oldBuilding.AddCoveredBuilding(this);
                }
            }
        }
    }
}
