namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// The construction state that a road tile shows (RoadMapObjectView picks the tile's material by it):
    /// a built road, a road just laid in the road build mode, the head tile of the segment being laid
    /// (drawn as a new one, with the road end marker over it), a road selected for removal.
    /// </summary>
    public enum RoadTileState
    {
        Normal,
        New,
        Head,
        Delete
    }
}
