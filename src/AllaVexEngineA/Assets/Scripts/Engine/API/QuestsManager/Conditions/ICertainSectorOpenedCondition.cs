/*
 * Declares a quest condition holding one settable business sector identifier, written with the
 * fully qualified Id<IBusinessSector> type.
 */
#region using

using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.Quests;

#endregion

public interface ICertainSectorOpenedCondition : ICondition
{
    /// <summary>
    /// Сектор который надо выбрать.
    /// </summary>
    Assets.LanraRa.Utilities.Id<IBusinessSector> Sector
    {
        get;
        set;
    }
}
