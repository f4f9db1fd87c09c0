/*
 * Declares balance data listing business sectors. It offers sector lookups by id or by name and a
 * two-way mapping between sectors and building types.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace AllaVex.GameLogic.City.Models.Api
{
    public interface IBusinessSectorsData : IGameBalanceData
    {
        List<IBusinessSector> BusinessSectors { get; set; }
        IBusinessSector GetBusinessSector(Id<IBusinessSector> sectorId);
        /// <summary>
        /// An overload that looks a sector up by name instead of by id.
        /// </summary>
        IBusinessSector GetBusinessSector(string sectorName);
        Id<IMapObjectType> GetUnlockBuildingType(Id<IBusinessSector> sectorId);
        /// <summary>
        /// The reverse of GetUnlockBuildingType, going from a building type to a sector id.
        /// </summary>
        Id<IBusinessSector> GetSectorIdUnlocedByBuilding(Id<IMapObjectType> mapObjectId);
    }
}
