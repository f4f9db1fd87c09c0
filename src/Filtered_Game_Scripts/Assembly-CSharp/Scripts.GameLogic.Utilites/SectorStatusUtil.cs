/*
 * Tracks which business sectors are locked, keyed by sector id with the locked headquarters object
 * as the value. The map is filled once, from the current city's headquarters that have IsLocked
 * set, when the signal to hide the preloader after launch fires. Until then, every query reports
 * the sector as unlocked. The building-repaired signal unlocks a sector whose headquarters has the
 * repaired type. The hint methods show a world-space hint naming the sector whose headquarters
 * needs repair.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using Assets.LanraRa.Utilities;
using UnityEngine;

namespace AllaVex.GameLogic.Utilities
{
    public class SectorStatusUtil : ISectorStatusUtil
    {
        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public HidePreloaderAfterGameLaunchSignal jHidePreloaderAfterGameLaunchSignal { get; set; }

        [Inject]
        public IWorldSpaceCanvas jWorldSpaceCanvas { get; set; }

        [Inject]
        public AllaVex.GameLogic.Common.Controllers.Signals.SignalOnBuildingRepaired jSignalOnBuildingRepaired { get; set; }

        [Inject]
        public IUIManager jUIManager { get; set; }
        private Dictionary<Id<IBusinessSector>, IMapObject> _lockedSectorsData = new Dictionary<Id<IBusinessSector>, IMapObject>();

        /// <summary>
        /// AddOnce makes the locked-sector fill run a single time, while the repair listener stays
        /// subscribed.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            jHidePreloaderAfterGameLaunchSignal.AddOnce(GetLockedSectors);
            jSignalOnBuildingRepaired.AddListener(OnBuildingRepairedSignal);
        }

        public bool IsSectorLocked(MapObjectView viewObject)
        {
            return _lockedSectorsData.ContainsKey(viewObject.MapObjectModel.SectorId);
        }

        public bool IsSectorLocked(Id<IBusinessSector> sectorId)
        {
            return _lockedSectorsData.ContainsKey(sectorId);
        }

        /// <summary>
        /// ContainsValue scans every entry, and it is true only for a headquarters that is still
        /// locked.
        /// </summary>
        public bool IsHeadQuarter(IMapObject mapObject)
        {
            return _lockedSectorsData.ContainsValue(mapObject);
        }

        public void ShowHintOverLockedObject(MapObjectView target)
        {
            HintOverObjectUI hintOverOject = jWorldSpaceCanvas.GetHintOverOject();
            // GetLockedSectorName throws for any sector id other than 3 or 5, so this hint only
            // works for those two sectors.
            hintOverOject.Init(target, string.Format(LocalizationMLS.Instance.GetText("BUILDING_HINT_REPEAR_HQ"), GetLockedSectorName(target.MapObjectModel.SectorId)));
        }

        public void ShowHintOverLockedObject(LockedSubSectorView target)
        {
            HintOverObjectUI hintOverOject = jWorldSpaceCanvas.GetHintOverOject();
            hintOverOject.Init(target, string.Format(LocalizationMLS.Instance.GetText("BUILDING_HINT_REPEAR_HQ"), GetLockedSectorName(target.SubSector.BusinessSectorId)));
        }

        private void OnBuildingRepairedSignal(Id<IMapObjectType> idIMapObjectType, Id<IMapObject> mapID)
        {
            // The loop enumerates the same dictionary it removes from. Returning straight after
            // the Remove stops that enumeration, so only the first matching sector is unlocked.
            foreach (var lockedSector in _lockedSectorsData.Where(lockedSector => lockedSector.Value.ObjectTypeID == idIMapObjectType))
            {
                _lockedSectorsData.Remove(lockedSector.Key);
                return;
            }
        }

        private string GetLockedSectorName(Id<IBusinessSector> sectorId)
        {
            // Only ids 3 and 5 have a label here; any other id throws.
            switch (sectorId.Value)
            {
                case 3:
                    return LocalizationMLS.Instance.GetText("SHARED_LABEL_INDUSTRIAL_SECTOR");
                case 5:
                    return LocalizationMLS.Instance.GetText("SHARED_LABEL_AGRO_SECTOR");
                default:
                    throw new System.Exception("No such sector ID: " + sectorId);
            }
        }

        private void GetLockedSectors()
        {
            List<IMapObject> allHeadQuarters = jGameManager.CurrentUserCity.GetMapObjectsInCityByType(MapObjectintTypes.HeadQuarter);
            foreach (var mapObject in allHeadQuarters)
            {
                IHeadQuarter headQuarter = (IHeadQuarter)mapObject;
                if (headQuarter.IsLocked)
                {
                    // Dictionary.Add throws ArgumentException if two locked headquarters have the
                    // same TargetSector.
                    _lockedSectorsData.Add(headQuarter.TargetSector, headQuarter);
                }
            }
        }
    }
}
