namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    /// <summary>
    /// What a trade card shows: an empty slot of the player, a slot still to buy, a lot on sale in the shop,
    /// the player's own lot that is selling, or the player's lot that was sold (its coins to collect).
    /// </summary>
    public enum AuctionItemState
    {
        Empty,
        NewSlot,
        OnSale,
        Selling,
        Saled
    }
}
