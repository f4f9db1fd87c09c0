namespace Assets.Scripts.Engine.Analytics.Model
{
    // Данные для аналитики: игрок ускорил стройку (уровень 0) или улучшение постройки за премиум валюту.
    public class SkipBuildingInfo
    {
        public SkipBuildingInfo(string buildingName, int buildingID, int buildingLevel, int skipPrice)
        {
            BuildingName = buildingName;
            BuildingID = buildingID;
            BuildingLevel = buildingLevel;
            SkipPrice = skipPrice;
        }

        public string BuildingName { get; private set; }

        // Тип постройки
        public int BuildingID { get; private set; }

        public int BuildingLevel { get; private set; }

        public int SkipPrice { get; private set; }
    }
}
