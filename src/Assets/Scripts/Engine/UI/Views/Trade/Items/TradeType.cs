namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    /// <summary>
    /// The tabs of the trade panel: the shop (lots of the game) and the market (the player's own lots).
    /// </summary>
    public enum TradeType
    {
        Unsupported,
        Shop,
        Market
    }
}
