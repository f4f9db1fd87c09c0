/// <summary>
/// Where an object flying over the UI lands (a reward flies from where it was won to its counter on the HUD):
/// the HUD counter that takes it (and plays its animation), or <see cref="Spend"/> for what flies away when spent.
/// </summary>
public enum FlyDestinationType
{
    Experience,
    SoftCoins,
    Citizens,
    NanoGems,
    PremiumCoins,
    Warehouse,
    Spend,
    Workers,

    /// <summary>The soft currency counter (the name <see cref="SoftCoins"/> has in other parts of the code).</summary>
    SoftCurrency = SoftCoins,

    /// <summary>The premium currency counter (the name <see cref="PremiumCoins"/> has in other parts of the code).</summary>
    PremiumCurrency = PremiumCoins
}
