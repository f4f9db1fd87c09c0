/*
 * Declares a quests building exposing read-only counts of achieved and active quests.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface IQuestsBuilding : IMapBuilding
    {
        int AchievedQuestsCount { get; }
        int ActiveQuestsCount { get; }
    }
}
