namespace Assets.Scripts.Engine.Analytics.Model
{
    // Данные для аналитики: игрок забрал кристалл из лаборатории (постройка на карте, тип кристалла).
    public class CrystalInfo
    {
        public CrystalInfo(string buildingId, string crystalType)
        {
            BuildingId = buildingId;
            CrystalType = crystalType;
        }

        public string BuildingId { get; private set; }

        public string CrystalType { get; private set; }
    }
}
