/*
 * Stores, unchanged, the three constructor arguments describing a production start for analytics.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;

    // Данные для аналитики: в постройке (тип постройки, её имя) запущено производство продукта.
    public class ProdactionStartInfo
    {
        /// <summary>
        /// buildingId is an int here, while SkipProductionInfo takes its building ID as a string.
        /// </summary>
        public ProdactionStartInfo(int buildingId, string buildingName, IProducingItemData producingItemData)
        {
            BuildingId = buildingId;
            BuildingName = buildingName;
            ProducingItemData = producingItemData;
        }

        public int BuildingId { get; private set; }

        public string BuildingName { get; private set; }

        public IProducingItemData ProducingItemData { get; private set; }
    }
}
