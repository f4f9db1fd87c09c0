/*
 * Declares balance data with an int-to-int skip table and a price lookup by float time.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface IMapBuildingsSkipData : IGameBalanceData
    {
        Dictionary<int, int> SkipData { get; set; }

        int GetNearesSkipPrice(float time);
    }
}
