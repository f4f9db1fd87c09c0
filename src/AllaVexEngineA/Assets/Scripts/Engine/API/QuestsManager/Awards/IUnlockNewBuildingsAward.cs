using AllaVex.GameLogic.Quests;

#region using

#endregion

/// <summary>
/// Интерфейс награды, которая открывает новую постройку
/// </summary>
public interface IUnlockNewBuildingsAward : IAwardAction
{
    /// <summary>
    /// This is a plain int, unlike IBuildingUnlockedCondition, which uses Id&lt;IMapObjectType&gt;.
    /// </summary>
    int BuildingID
    {
        get;
        set;
    }
}
