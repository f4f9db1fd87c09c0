/*
 * Lists casino award kinds in default numbering from SoftCurrency at zero, so an int cast picks a
 * kind by position.
 */
namespace AllaVex.GameLogic.Casino.Model
{
    public enum CasinoAwardType
    {
        SoftCurrency,
        HardCurrency,
        NanoGems,
        WarehouseProduct,
        BlueprintOrPickaxe,
        ProductFirstLevel,
        ProductSecondLevel,
        ProductThirdLevel,
        OneMoreSpin,
        Jackpot
    }
}
