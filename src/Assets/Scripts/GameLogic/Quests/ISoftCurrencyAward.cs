/*
 * Award action holding a settable soft currency count.
 */
namespace AllaVex.GameLogic.Quests
{
    public interface ISoftCurrencyAward : IAwardAction
    {
        int SoftCurrencyCount { get; set; }
    }
}
