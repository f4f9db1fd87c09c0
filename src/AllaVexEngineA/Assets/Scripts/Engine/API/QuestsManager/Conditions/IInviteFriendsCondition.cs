#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// Holds only the target count; the interface has no member for current progress.
/// </summary>
public interface IInviteFriendsCondition : ICondition
{
    /// <summary>
    /// Требуемое количество приглашений друзей.
    /// </summary>
    int InvitesCount
    {
        get;
        set;
    }
}
