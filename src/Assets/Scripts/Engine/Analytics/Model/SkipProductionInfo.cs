/*
 * Stores, without checks, the four constructor arguments that describe a premium skip of
 * production for analytics.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;

    // Данные для аналитики: игрок ускорил производство за премиум валюту.
    public class SkipProductionInfo
    {
        public SkipProductionInfo(string buildingName, string buildingID, IProducingItemData producingItemData, int skipPrice)
        {
            BuildingName = buildingName;
            BuildingID = buildingID;
            ProducingItemData = producingItemData;
            SkipPrice = skipPrice;
        }

        public string BuildingName { get; private set; }

        /// <summary>
        /// BuildingID is a string here, while ProdactionStartInfo and SkipBuildingInfo take an int
        /// building id.
        /// </summary>
        public string BuildingID { get; private set; }

        public IProducingItemData ProducingItemData { get; private set; }

        public int SkipPrice { get; private set; }
    }
}
