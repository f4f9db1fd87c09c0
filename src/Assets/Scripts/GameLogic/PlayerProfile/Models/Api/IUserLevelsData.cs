/*
 * Level balance data: the list of user levels, the level at which happiness opens, and a lookup of
 * one level by its int number.
 */
namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
    using System.Collections.Generic;
    using GameLogic.StartApplicationSequence.Models.api;
    using Impl;

    public interface IUserLevelsData : IGameBalanceData
    {
        List<UserLevel> Levels { get; set; }
        int LevelToOpenHappiness { get; set; }

        UserLevel GetLevel(int level);
    }
}
