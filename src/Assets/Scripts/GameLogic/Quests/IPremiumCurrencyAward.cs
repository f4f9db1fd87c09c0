/*
 * Award action holding a settable premium currency count.
 */
namespace AllaVex.GameLogic.Quests
{
    public interface IPremiumCurrencyAward : IAwardAction
    {
        int PremiumCurrencyCount { get; set; }
    }
}
