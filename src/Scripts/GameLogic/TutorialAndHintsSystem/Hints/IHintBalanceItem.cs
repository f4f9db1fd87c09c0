/*
 * One hints balance entry: a hint kind's Time and MaximumCallsCount.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public interface IHintBalanceItem
    {
        HintType HintType { get; set; }

        int Time { get; set; }

        int MaximumCallsCount { get; set; }
    }
}
