/*
 * Wraps a settable list of produce slots as a single object.
 */
using System.Collections.Generic;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories
{
    public interface ISlotPack
    {
        List<IProduceSlot> slots { get; set; }
    }
}
