using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
    /// <summary>
    /// What an item of the buildings shop shows: the building, the player level it unlocks at, how many of it the city
    /// has and may have at the player's level (-1: no limit), and its state.
    /// </summary>
    public class BuildingsShopItemData
    {
        public IMapObject MapObjectData { get; set; }

        public int UnlockLevel { get; set; }

        public int CurrentBuildingsCount { get; set; }

        public int LimitBuildingCount { get; set; }

        public BuildingState BuildingState { get; set; }
    }
}
