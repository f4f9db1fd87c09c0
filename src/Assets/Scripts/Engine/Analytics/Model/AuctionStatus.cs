namespace Assets.Scripts.Engine.Analytics.Model
{
    // Статусы выигрышей на аукционе. Использутся для аналитики.
    public enum AuctionStatus
    {
        /// <summary>
        /// PURCHASED is 0, so it is also the default value; there is no separate "no status"
        /// member.
        /// </summary>
        PURCHASED = 0,
        CREATED = 1,
        SOLD = 2
    }
}
