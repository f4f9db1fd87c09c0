#region using

using AllaVex.GameLogic.Quests;

#endregion


/// <summary>
/// Counts sectors; ICertainSectorOpenedCondition targets one sector by id instead.
/// </summary>
public interface ISectorsOpenedCondition : ICondition
{
    /// <summary>
    /// Количество открытых секторов.
    /// </summary>
    int CountOpenedSectors
    {
        get;
        set;
    }
}
