#region using

using AllaVex.GameLogic.Quests;

#endregion

public interface IAmountFriendsCondition : ICondition
{
    /// <summary>
    /// Требуемое количество друзей в социальной сети.
    /// </summary>
    int FriendsCount
    {
        get;
        set;
    }
}
