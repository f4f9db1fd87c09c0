/// <summary>
/// Where the tiles of the environment map lie: the path (or URL) and version of the tile with the given
/// order number at the given depth of the map's quad tree.
/// </summary>
public interface ITileMapData
{
    string GetTileMapUrl(int depth, int order, out int version);
}
