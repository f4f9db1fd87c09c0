/*
 * The hints part of the game balance, loaded through IGameBalanceData.LoadData, holding its
 * IHintBalanceItem entries.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public interface IHintsBalanceData : IGameBalanceData
    {
        List<IHintBalanceItem> HintsBalaceItems { get; set; }
    }
}
