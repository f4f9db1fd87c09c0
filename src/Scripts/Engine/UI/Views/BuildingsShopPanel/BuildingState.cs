namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
    /// <summary>
    /// What a building of the buildings shop can be now; the shop lists its items in this order: the buildings that can
    /// be built, those waiting for more power, those unlocking at a later player level, those built up to their limit.
    /// </summary>
    public enum BuildingState
    {
        CanBeBuild,
        NotEnoughPower,
        UnlockAt,
        MaxCount
    }
}
