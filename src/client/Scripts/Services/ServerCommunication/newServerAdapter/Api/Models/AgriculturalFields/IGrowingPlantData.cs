/*
 * Declares settable plant data: a product id, incoming and outgoing amounts, a growing time, a
 * PlantType, an unlock level and a quantity.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields
{
    public interface IGrowingPlantData
    {
        /// <summary>
        /// Spelled with full namespaces, since this file imports neither of them.
        /// </summary>
        Assets.LanraRa.Utilities.Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product> PlantId { get; set; }

        int IncomingAmount { get; set; }

        int OutcomingAmount { get; set; }

        int GrowingTime { get; set; }

        PlantType PlantType { get; set; }

        int LevelOpend { get; set; }

        int Quantity { get; set; }
    }
}
