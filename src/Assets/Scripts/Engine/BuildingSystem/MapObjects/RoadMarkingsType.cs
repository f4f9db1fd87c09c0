namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// The markings painted on a road tile (RoadTileView picks the tile's mesh by its shape and its markings):
    /// none, the markings of a crossroad, a pedestrian crossing on a straight tile that leads into a crossroad,
    /// the dividing line of a straight road.
    /// </summary>
    public enum RoadMarkingsType
    {
        NoMarkings,
        Crossroad,
        Crosswalk,
        DividingLine
    }
}
