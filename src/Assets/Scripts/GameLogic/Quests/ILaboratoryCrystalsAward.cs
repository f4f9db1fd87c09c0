/*
 * Award action holding a crystal color and a crystal count.
 */
namespace AllaVex.GameLogic.Quests
{
    using AllaVex.GameLogic.Crystals.Impl;

    public interface ILaboratoryCrystalsAward : IAwardAction
    {
        ECrystallColor CrystallColor { get;set; }
        int CrystallsCount { get; set; }
    }
}
