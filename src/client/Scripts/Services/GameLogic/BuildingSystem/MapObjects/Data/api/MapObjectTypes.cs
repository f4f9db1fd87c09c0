/*
 * Maps map object kinds to fixed int codes; the numbering has gaps, so values must be matched by
 * number, not by order.
 */
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public enum MapObjectintTypes
    {
        /// <summary>
        /// Negative, so it stands apart from every positive building code.
        /// </summary>
        GroundBlock = -1,
        DwellingHouse = 1,
        Factory = 2,
        Warehouse = 3,
        Road = 4,
        CityHall = 5,
        AgriculturalField = 6,
        HeadQuarter = 7,
        SupplyFood = 11,
        PowerPlant = 12,
        Mine = 14,
        EntertainmentBuilding = 15,
        Cinema = 17,
        OrderDesk = 19,
        Decoration = 20,
        Laboratory = 21,
        CityOrderDesk = 22,
        Museum = 23,
        PowerStation = 24,
        Casino = 25,
        Burger = 26,
        TradingShop = 27,
        TradingMarket = 28,
        IntercityRoad = 29,
        Quests = 30
    }
}
