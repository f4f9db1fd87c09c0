/*
 * Declares a quest condition that carries the identifier of an unlocked building type, typed as
 * Id<IMapObjectType>.
 */
#region using

using AllaVex.GameLogic.Quests;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

#endregion

public interface IBuildingUnlockedCondition : ICondition
{
    /// <summary>
    /// Идентификатор открытой постройки.
    /// </summary>
    Id<IMapObjectType> UnlockedBuildingID
    {
        get;
        set;
    }
}
