/*
 * Counts friend invitations toward a target and marks the quest condition achieved when the target
 * is reached. InvitesCount is the target, loaded from server balance data or a prototype.
 * _invitesCount is progress, loaded from server state or seeded from city statistics. Each
 * friend-invited signal adds one; reaching the target clamps progress, sets IsAchived,
 * unsubscribes and dispatches an achievement update.
 */
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands;
using AllaVex.GameLogic.Utilities;
using AllaVex.GameLogic.Utilites;

public class InviteFriendsCondition : Condition, IInviteFriendsCondition
{
    [Inject]
    public OnFriendInvitedSignal jOnFriendInvitedSignal { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    /// <summary>
    /// Progress, which is shown and reported separately from the target InvitesCount.
    /// </summary>
    private int _invitesCount;

    public int InvitesCount
    {
        get;
        set;
    }

    public override string Description
    {
        get
        {
            return LocalizationUtils.SafeFormat(base.Description, _invitesCount, InvitesCount);
        }
    }

    public override void InitServerBalanceData()
    {
        int invites;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out invites))
        {
            InvitesCount = invites;
        }
    }
    
    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // The key value_1 holds the target in balance data but progress in state data. A failed
        // parse sets progress to 0, because TryParse always assigns its out argument.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _invitesCount);
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);

        IInviteFriendsCondition target = condition as IInviteFriendsCondition;

        if (target != null)
        {
            InvitesCount = target.InvitesCount;
        }
    }

    protected override ICondition GetNewConditionInstance
    {
        get
        {
            return jInjectionBinder.GetInstance<IInviteFriendsCondition>();
        }
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        IInviteFriendsCondition td = target as IInviteFriendsCondition;

        if (td == null)
        {
            return;
        }

        td.InvitesCount = InvitesCount;
    }

    public override Requirement GetConditionRequirement()
    {
        // Unlike the cover condition, this passes the current progress as the third argument.
        return new Requirement(0, InvitesCount, _invitesCount);
    }

    public override void StartEvaluateCondition()
    {
        jOnFriendInvitedSignal.AddListener(InviteComplete);
    }

    private void InviteComplete()
    {
        _invitesCount++;

        if (CheckForUnlock())
        {
            jOnAchievementUpdateSignal.Dispatch(this);
        }
    }

    private bool CheckForUnlock()
    {
        // Progress above the target is clamped, so a target of 3 with 4 invites leaves 3.
        if (_invitesCount >= InvitesCount)
        {
            _invitesCount = InvitesCount;
            IsAchived = true;
            jOnFriendInvitedSignal.RemoveListener(InviteComplete);
            return true;
        }

        return false;
    }

    public override void InitLocalStateData()
    {
        // Seeds progress from the invite statistic and may mark the condition achieved without
        // dispatching the update signal, which only InviteComplete sends.
        _invitesCount = CityStatistics.SocialFriendsInvites;
        CheckForUnlock();
    }
}
