/*
 * Declares a priced headquarters building. It lists factories and produce slots, holds a read-only
 * target business sector id, and keeps warehouse capacity and idle slot counts.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using System.Collections.Generic;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.ServerCommunication.Models.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface IHeadQuarter : IMapBuilding, IObjectWithPrice
    {
        List<IFactoryObject> TotalMainFactoriesList { get; set; }

        List<IProduceSlot> TotalProduceSlotsList { get; set; }
        
        /// <summary>
        /// Read-only, unlike every other member here, which all have setters.
        /// </summary>
        Id<IBusinessSector> TargetSector { get; }

        int MaxWarehouseCapacity { get; set; }

        int CurrentWarehouseCapacity { get; set; }
        
        /// <summary>
        /// A settable count, kept apart from TotalProduceSlotsList rather than derived from it
        /// here.
        /// </summary>
        int IdleProduceSlots { get; set; }
    }
}
