namespace AllaVex.Engine.UI.Views.Casino
{
    /// <summary>
    /// The values of PlayerProfile.CasinoUnclaimedRewardType (a number, as the server keeps it) that are no award:
    /// None (-1) is what CasinoPanelView sets when the spin's award was claimed; an unclaimed award is its index, 0 or more.
    /// </summary>
    public static class CasinoRewardType
    {
        public const int None = -1;
    }
}
