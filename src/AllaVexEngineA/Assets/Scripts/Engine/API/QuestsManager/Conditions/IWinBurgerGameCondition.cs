#region using

using AllaVex.GameLogic.Quests;

#endregion

public interface IWinBurgerGameCondition : ICondition
{
    /// <summary>
    /// Сколько раз нужно победить в игре ресторана.
    /// </summary>
    int TargetCountOfWins
    {
        get;
        set;
    }

    /// <summary>
    /// Сколько побед уже есть.
    /// </summary>
    int CurrentCountOfWins
    {
        get;
        set;
    }
}
