namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// The four sides of a map cell as seen on the isometric screen, used both for the neighbouring road of a road tile
    /// (<see cref="RoadMapObjectView.Adjacent"/>; the neighbours array given to UpdateRoadTileType is indexed by these values)
    /// and for the corner vertices of a road tile in the traffic graphs.
    /// As neighbours: LeftTop is the cell at y + 1, LeftBottom at x - 1, RightTop at x + 1, RightBottom at y - 1.
    /// </summary>
    public enum Directions
    {
        LeftTop = 0,
        LeftBottom = 1,
        RightTop = 2,
        RightBottom = 3
    }
}
