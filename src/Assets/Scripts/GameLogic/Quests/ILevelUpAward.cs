/*
 * Award action holding a settable level-up count.
 */
namespace AllaVex.GameLogic.Quests
{
    public interface ILevelUpAward : IAwardAction
    {
        int LevelUpCount { get; set; }
    }
}
