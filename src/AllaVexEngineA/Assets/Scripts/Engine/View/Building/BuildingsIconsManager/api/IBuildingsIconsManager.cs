public interface IBuildingsIconsManager
{
    bool IsLoadComplete
    {
        get;
    }

    AtlasSprite GetBuildingSprite(Id_IMapObjectType type, int level);

    AtlasSprite GetSprite(string spriteName);
}
