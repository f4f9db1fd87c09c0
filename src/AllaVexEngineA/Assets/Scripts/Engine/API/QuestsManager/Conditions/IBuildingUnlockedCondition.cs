#region using

using AllaVex.GameLogic.Quests;

#endregion

public interface IBuildingUnlockedCondition : ICondition
{
    /// <summary>
    /// Идентификатор открытой постройки.
    /// </summary>
    Id_IMapObjectType UnlockedBuildingID
    {
        get;
        set;
    }
}
