/*
 * Models a building that spreads happiness over an area with a selectable layout and keeps the
 * covered buildings' lists in step with the server. SwitchAoeLayout applies a new layout locally
 * at once but keeps at most one request in flight, folding further switches into a single resend
 * when the reply arrives. Confirmed builds, moves and layout switches all pass through
 * UpdateWithServerModel. It writes this building's map id into each covered building and removes
 * it from each uncovered one. Cloning and prototype initialization carry over the two area sizes.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using UnityEngine;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness
{
    public class BuildingProduceHappiness : Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.MapBuilding,
                                            IBuildingProduceHappiness
    {
        /// <summary>
        /// Local signal raised on every layout switch, before the server confirms it.
        /// </summary>
        private readonly SignalOnHappinessAoeLayotChanged _eventOnHappinessAoeLaoytChanged = new SignalOnHappinessAoeLayotChanged();
        
        [JsonProperty("happiness_distance_x")]
        public float HappinessAreaX { get; set; }

        [JsonProperty("happiness_distance_y")]
        public float HappinessAreaY { get; set; }

        [JsonProperty("aoe_type")]
        public AoeLayout AoeLayoutType { get; set; }
        public SignalOnHappinessAoeLayotChanged EventOnHappinessAoeLayotChanged { get { return _eventOnHappinessAoeLaoytChanged; } }

        [Inject]
        public SignalOnBuildingHappinessChanged jSignalOnBuildingHappinessChanged { get; set; }

        /// <summary>
        /// Ids of the consumers this building covers, as last reported by the server or changed
        /// through AddCoveredBuilding and RemoveCoveredBuilding.
        /// </summary>
        [JsonProperty("cover_buildings")]
        public List<Id<IMapObject>> CoveredBuildings { get; set; }

        /// <summary>
        /// Ids the server last reported as no longer covered.
        /// </summary>
        [JsonProperty("uncover_buildings")]
        public List<Id<IMapObject>> UncoveredBuildings { get; set; }
        [Inject]
        public IHappinessData jHappinessData { get; set; }

        public BuildingProduceHappiness()
        {
            AoeLayoutType = AoeLayout.BottomLeft;
        }



        /// <summary>
        /// Example: switching to A sends a request. Switching to B and then C before the reply only
        /// records that another switch happened, and on the reply one request for C, the latest
        /// layout, is sent.
        /// </summary>
        public void SwitchAoeLayout(AoeLayout newType)
        {
            if (!isWaitingForAoeType)
            {
                isWaitingForAoeType = true;
                jServerCommunicator.SwitchAoeLayoutType(GetMapIDString, newType, false, HappinessAoeChangedVerificated);
            }
            else
            {
                isAnotherAoeSwitch = true;
            }

            // The layout and the signal change immediately, whether or not a request was sent.
            AoeLayoutType = newType;
            EventOnHappinessAoeLayotChanged.Dispatch(this);
        }

        public void AddCoveredBuilding(IBuildingNeedHappiness building)
        {
            if (CoveredBuildings == null)
                CoveredBuildings = new List<Id<IMapObject>>();

            // Duplicates are ignored, so repeated adds leave a single entry.
            if (!CoveredBuildings.Contains(building.MapID))
            {
                CoveredBuildings.Add(building.MapID);
            }
        }

        public void RemoveCoveredBuilding(IBuildingNeedHappiness building)
        {
            if (CoveredBuildings == null) return;

            CoveredBuildings.Remove(building.MapID);
        }

        protected virtual void HappinessAoeChangedVerificated(MoveMapObjectResponce result)
        {
            // Cleared before the resend check so that the recursive SwitchAoeLayout actually
            // sends.
            isWaitingForAoeType = false;

            if (isAnotherAoeSwitch)
            {
                isAnotherAoeSwitch = false;
                SwitchAoeLayout(AoeLayoutType);
            }
            // Applies the reply to the earlier request even when a resend is pending.
            UpdateWithServerModel(result.MapObject);
            
            Debug.Log("MapBuilding " + ObjectTypeID + " was changed happiness aoe");

            // IsHappinessEnabled is an int, and any positive value counts as enabled.
            jHappinessData.UpdateData(this, (result.IsHappinessEnabled > 0), result.HappinessConnectedBuildings,
                                      result.HappinessDisabledBuildings, result.EnergyСonnectedBuildings,
                                      result.EnergyDisconnectedBuildings, result.HappinessPercent);

            jSignalOnMovedMapObject.Dispatch(this);
        }

        public override void InitFromPrototype(IMapObject prototype)
        {
            base.InitFromPrototype(prototype);
            
            // A prototype that is not a producer passes on only what the base class copies.
            var casted = prototype as IBuildingProduceHappiness;
            if (casted == null) return;

            HappinessAreaX = casted.HappinessAreaX;
            HappinessAreaY = casted.HappinessAreaY;
        }

        public override object Clone()
        {
            // The instance comes from the injection binder. CopyMembersTo casts it to
            // BuildingProduceHappiness, so the cast throws if something else is bound to the
            // interface.
            var clone = Binder.GetInstance<IBuildingProduceHappiness>();
            CopyMembersTo(clone);
            return clone;
        }

        /// <summary>
        /// Only the two area sizes are added to the base copy; the layout and the covered lists are
        /// not copied here.
        /// </summary>
        protected override void CopyMembersTo(IMapObject result)
        {
            base.CopyMembersTo(result);

            var clone = (BuildingProduceHappiness)result;
            clone.HappinessAreaX = HappinessAreaX;
            clone.HappinessAreaY = HappinessAreaY;
        }

        protected override void BuildFinishVerificated(BuildingBuildResponce result)
        {
            UpdateWithServerModel(result.Building);
            base.BuildFinishVerificated(result);

            jSignalOnBuildingHappinessChanged.Dispatch(result.Building, result.HappinessPercent);
        }

        public override void MoveMapObjectVerificated(MoveMapObjectResponce result)
        {
            UpdateWithServerModel(result.MapObject);
            base.MoveMapObjectVerificated(result);
        }

        private void UpdateWithServerModel(IMapObject model)
        {
            // Hard cast: a model that is not a producer throws. Both lists must be non-null
            // because their Count is read.
            var units = (IBuildingProduceHappiness)model;
            UpdateCoveredBuildings(units.CoveredBuildings);
            UpdateUncoveredBuildings(units.UncoveredBuildings);
        }

        /// <summary>
        /// True while a layout request awaits its reply.
        /// </summary>
        private bool isWaitingForAoeType;
        /// <summary>
        /// Set when a switch arrives while a request is pending.
        /// </summary>
        private bool isAnotherAoeSwitch;

        /// <summary>
        /// Adds this producer's id once to each listed consumer, then adopts the server list.
        /// Consumers in neither list keep whatever they held.
        /// </summary>
        private void UpdateCoveredBuildings(List<Id<IMapObject>> buildings)
        {
            var gameMap = jGameManager.GetMap(SectorId);
            for (var i = 0; i < buildings.Count; i++)
            {
                var id = buildings[i];
                var building = (IBuildingNeedHappiness) gameMap.GetMapObjectById(id);
                if (building.HappinessCoverBuildings == null)
                    building.HappinessCoverBuildings = new List<Id<IMapObject>>();
                if (!building.HappinessCoverBuildings.Contains(MapID))
                    building.HappinessCoverBuildings.Add(MapID);
            }

            CoveredBuildings = buildings;
        }

        private void UpdateUncoveredBuildings(List<Id<IMapObject>> buildings)
        {
            var gameMap = jGameManager.GetMap(SectorId);
            for (var i = 0; i < buildings.Count; i++)
            {
                var id = buildings[i];
                var building = (IBuildingNeedHappiness) gameMap.GetMapObjectById(id);
                if (building.HappinessCoverBuildings != null && building.HappinessCoverBuildings.Contains(MapID))
                    building.HappinessCoverBuildings.Remove(MapID);
            }

            UncoveredBuildings = buildings;
        }
    }

    /// <summary>
    /// Carries the producer whose layout changed.
    /// </summary>
    public class SignalOnHappinessAoeLayotChanged : Signal<IBuildingProduceHappiness>
    {
    }

    /// <summary>
    /// Carries the changed map object and the server's happiness percentage.
    /// </summary>
    public class SignalOnBuildingHappinessChanged : Signal<IMapObject, int>
    {
    }
}
