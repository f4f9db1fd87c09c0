using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
    /// <summary>
    /// The buildings that the player's level ups made new in the buildings shop (marked "new" there until the player
    /// builds one or looks at it); kept between sessions.
    /// </summary>
    public interface INewShopBuildItem
    {
        void RemoveBuildingFromNew(Id<IMapObjectType> buildingType);

        bool IsNewBuilding(Id<IMapObjectType> buildingType);
    }
}
