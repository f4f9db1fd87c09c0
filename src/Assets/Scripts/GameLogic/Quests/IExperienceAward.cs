/*
 * Award action that adds a settable experience value.
 */
namespace AllaVex.GameLogic.Quests
{
    public interface IExperienceAward : IAwardAction
    {
        int Experience { get; set; }
    }
}
