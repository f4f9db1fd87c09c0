/*
 * Balance data holding award descriptions, with a lookup of the description for a given award
 * action type.
 */
namespace AllaVex.GameLogic.Quests
{
    using System.Collections.Generic;
    using StartApplicationSequence.Models.api;

    public interface IAwardDescriptionsData : IGameBalanceData
    {
        List<IAwardActionDescription> AwardDescriptions { get; set; }

        IAwardActionDescription GetAwardDescription(AwardActionTypes type);
    }
}
