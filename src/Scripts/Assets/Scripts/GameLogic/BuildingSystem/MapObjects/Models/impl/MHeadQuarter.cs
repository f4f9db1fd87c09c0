/*
 * Headquarters building that keeps running lists of the warehouses, factories and produce slots it
 * sees, along with summed warehouse capacity and a count of slots with no item in production. Init
 * creates the empty lists and subscribes UpdateBuildLists to the building-finished signal, which
 * scans the finished building's sector map; OnInitOnMap adds the same figures for a single
 * prototype. It also resolves which business sector its building type unlocks, and the obsolete
 * UnlockSector asks the server to open that sector, sets up its buildings and reports it through
 * signals.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using System;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using Assets.Scripts.Engine.Analytics;
using Assets.LanraRa.Utilities;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MHeadQuarter : MapBuilding, IHeadQuarter
    {

        [Inject]
        public virtual IBusinessSectorsData jBusinessSectorsData { get; set; }

        [Inject]
        public virtual SignalOnUserBusinessSectorsUpdate jSignalOnUserBusinessSectorsUpdate { get; set; }
        [Inject]
        public SignalOnSectorUpdate jSignalOnSectorUpdate { get; set; }
        [Inject]
        public IOrderDesks jOrderDesks { get; set; }
        [Inject]
        public IMapObjectsGenerator MapObjectsGenerator { get; set; }
        [Inject]
        public SignalOnUnlockSectorAction jSignalOnUnlockSectorAction { get; set; }

        public List<IWarehouseMapObject> TotalWarehousesList { get; set; }
        public List<IFactoryObject> TotalMainFactoriesList { get; set; }
        public List<IProduceSlot> TotalProduceSlotsList { get; set; }
        public int MaxWarehouseCapacity { get; set; }
        public int CurrentWarehouseCapacity { get; set; }
        public int IdleProduceSlots { get; set; }

        /// <summary>
        /// Looked up on every read from the building type, so it follows any change in the sector
        /// data.
        /// </summary>
        public Id<IBusinessSector> TargetSector
        {
            get { return jBusinessSectorsData.GetSectorIdUnlocedByBuilding(ObjectTypeID); }
        }

        public override MapObjectintTypes MapObjectType
        {
            // The setter ignores writes, so the type always reads HeadQuarter.
            get { return MapObjectintTypes.HeadQuarter; }
            set { }
        }

        [PostConstruct]
        public void Init()
        {
            TotalWarehousesList = new List<IWarehouseMapObject>();
            MaxWarehouseCapacity = 0;
            CurrentWarehouseCapacity = 0;
            TotalMainFactoriesList = new List<IFactoryObject>();
            TotalProduceSlotsList = new List<IProduceSlot>();
            IdleProduceSlots = 0;
            OnMapObjectBuildingFinishedSignal.AddListener(UpdateBuildLists);
        }

        private void UpdateBuildLists(IMapObject building)
        {
            // The scan covers the map of the sector the finished building belongs to; a sector
            // with no map adds nothing.
            ICityMap targetMap = GameManager.GetMap(building.SectorId);
            if (targetMap == null)
            {
                return;
            }
            foreach (IMapObject o in targetMap.MapObjects)
            {
                // Slots of any factory-like object are gathered, and those with no item count as
                // idle, while only objects typed Factory join the main factory list.
                IFactoryObject factory = o as IFactoryObject;
                if (factory != null)
                {
                    foreach (IProduceSlot slot in factory.CurrentProduceSlots)
                    {
                        TotalProduceSlotsList.Add(slot);
                        if (slot.ItemDataIsProducing == null)
                        {
                            IdleProduceSlots++;
                        }
                    }
                }

                if (o.MapObjectType == MapObjectintTypes.Warehouse)
                {
                    // Capacity totals add each warehouse's maximum and current values, so
                    // warehouses at 100/40 and 50/10 give 150 and 50.
                    IWarehouseMapObject warehouse = o as IWarehouseMapObject;
                    TotalWarehousesList.Add(warehouse);
                    MaxWarehouseCapacity += warehouse.MaxCapathity;
                    CurrentWarehouseCapacity += warehouse.CurrentCapathity;
                }

                if (o.MapObjectType == MapObjectintTypes.Factory)
                {
                    IFactoryObject factoryObject = o as IFactoryObject;
                    TotalMainFactoriesList.Add(factoryObject);
                }
            }
        }

        public override void OnInitOnMap(IMapObject prototype)
        {
            base.OnInitOnMap(prototype);

            // Same bookkeeping as UpdateBuildLists, applied to the one prototype this building is
            // initialised from, after the base initialisation.
            IFactoryObject factory = prototype as IFactoryObject;

            if (factory != null)
            {
                foreach (IProduceSlot slot in factory.CurrentProduceSlots)
                {
                    TotalProduceSlotsList.Add(slot);
                    if (slot.ItemDataIsProducing == null)
                    {
                        IdleProduceSlots++;
                    }
                }
            }


            if (prototype.MapObjectType == MapObjectintTypes.Warehouse)
            {
                IWarehouseMapObject warehouse = prototype as IWarehouseMapObject;
                TotalWarehousesList.Add(warehouse);
                MaxWarehouseCapacity += warehouse.MaxCapathity;
                CurrentWarehouseCapacity += warehouse.CurrentCapathity;
            }

            if (prototype.MapObjectType == MapObjectintTypes.Factory)
            {
                IFactoryObject factoryObject = prototype as IFactoryObject;
                TotalMainFactoriesList.Add(factoryObject);
            }
        }

        private Id<IBusinessSector> TargetBusinessSector
        {
            get { return jBusinessSectorsData.GetSectorIdUnlocedByBuilding(ObjectTypeID); }
        }

        [Obsolete]
        public void UnlockSector()
        {
            Id<IBusinessSector> unlockedSectorId = jBusinessSectorsData.GetSectorIdUnlocedByBuilding(ObjectTypeID);
            // Stops when this building type unlocks no sector or the player already has that
            // sector type.
            if (unlockedSectorId==null)
            {
                return;
            }
            IBusinessSector unlockedSector = jBusinessSectorsData.GetBusinessSector(unlockedSectorId);
            if (jPlayerProfile.AvailableBusinessSectors.Contains(unlockedSector.BusinessSectorType))
            {
                return;
            }

            // The callback adds the returned sector map to the current city and re-initialises
            // each building with electricity from the generator model for its type and level
            // before announcing the sector.
            jServerCommunicator.ChooseBusinessSector(unlockedSector, GameManager.CurrentUserCity.Id, (ICityMap sector)=>
	        {
		        GameManager.CurrentUserCity.CityMaps.Add (sector);

                foreach(IMapObject buildingInSector in sector.MapObjects)
                {
                    IBuildingWithElectricity buildObject = buildingInSector as IBuildingWithElectricity;

                    if (buildObject != null)
                    {
                        IMapObject MapObjectModel = MapObjectsGenerator.GetMapObjectModel(buildingInSector.ObjectTypeID, buildingInSector.Level);      
                        buildingInSector.OnInitOnMap(MapObjectModel);
                    }

                }

                jSignalOnSectorUpdate.Dispatch();
                SendUnlockSectorData(unlockedSector.BusinessSectorType.Value);
	        });


            // These run once ChooseBusinessSector returns, regardless of when its callback runs,
            // so the profile and its update signal change as soon as the request is made.
            jPlayerProfile.AvailableBusinessSectors.Add(unlockedSectorId);
            jSignalOnUserBusinessSectorsUpdate.Dispatch(jPlayerProfile.AvailableBusinessSectors);

        }

        private void SendUnlockSectorData(int sectorId)
        {
            string sectorName = string.Empty;

            // Only 3 and 5 have names; any other value dispatches an empty string.
            switch (sectorId)
            {
                case 3:
                    sectorName = "Industrial";
                    break;
                case 5:
                    sectorName = "Farm";
                    break;

            }

            jSignalOnUnlockSectorAction.Dispatch(sectorName);
        }

        public override object Clone()
        {
            // The copy is resolved through Binder as IHeadQuarter, and this object's members are
            // then copied onto it.
            var clone = Binder.GetInstance<IHeadQuarter>();
            CopyMembersTo(clone);
            return clone;
        }
    }
}
