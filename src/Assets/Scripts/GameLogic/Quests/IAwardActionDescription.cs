/*
 * Pairs an award action type with its description text.
 */
namespace AllaVex.GameLogic.Quests
{
    public interface IAwardActionDescription
    {
        AwardActionTypes AwardActionType { get; set; }
        string Description { get; set; }
    }
}
