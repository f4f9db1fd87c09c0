/*
 * Lists tile cell states: free, closed, or a mine place.
 */
namespace Assets.LanraRa.GeneratedTileMap
{
    public enum CellTileType
    {
        Free,
        Closed,
        MinePlace,
    }
}
