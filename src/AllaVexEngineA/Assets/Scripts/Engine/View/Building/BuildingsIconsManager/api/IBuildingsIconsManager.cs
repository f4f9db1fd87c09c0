/*
 * Exposes a load-complete flag and returns atlas sprites either by building type and level or by
 * sprite name.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
public interface IBuildingsIconsManager
{
    bool IsLoadComplete
    {
        get;
    }

    AtlasSprite GetBuildingSprite(Id<IMapObjectType> type, int level);

    AtlasSprite GetSprite(string spriteName);
}
