/*
 * Award action holding a settable nano-gem count.
 */
namespace AllaVex.GameLogic.Quests
{
    public interface INanoGemsAward : IAwardAction
    {
        int NanoGemsCount { get; set; }
    }
}
