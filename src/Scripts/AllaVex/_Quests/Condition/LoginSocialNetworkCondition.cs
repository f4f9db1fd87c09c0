/*
 * Marks a quest condition achieved once the player profile holds a social account or a social
 * authorization succeeds. It has no balance parameters and reports its progress as 0 or 1 out of
 * 1.
 */
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.SocialCommunicator.api;

/// <summary>
/// Условие: войти в игру через социальную сеть.
/// </summary>
public class LoginSocialNetworkCondition : Condition, ILoginSocialNetworkCondition
{
    [Inject]
    public SignalOnAuthorizeSocialProfile jSignalOnAuthorizeSocialProfile { get; set; }
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public override void InitServerBalanceData()
    {
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<ILoginSocialNetworkCondition>(); } }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, 1, IsAchived ? 1 : 0);
    }

    private bool HasSocialAccount
    {
        get { return jPlayerProfile.SocialAccounts != null && jPlayerProfile.SocialAccounts.Count > 0; }
    }

    public override void StartEvaluateCondition()
    {
        // An account that is already linked completes the condition without subscribing and
        // without dispatching an update.
        if (HasSocialAccount)
        {
            IsAchived = true;
            return;
        }

        jSignalOnAuthorizeSocialProfile.AddListener(OnAuthorizeSocialProfile);
    }

    private void OnAuthorizeSocialProfile(AuthorizeResult result)
    {
        // Failed authorizations are ignored and keep the listener subscribed.
        if (!result.IsAuthorized)
            return;

        IsAchived = true;
        jSignalOnAuthorizeSocialProfile.RemoveListener(OnAuthorizeSocialProfile);
        jOnAchievementUpdateSignal.Dispatch(this);
    }

    public override void InitLocalStateData()
    {
        // Removes the listener that StartEvaluateCondition may have added, since the condition is
        // now met without it.
        if (!IsAchived && HasSocialAccount)
        {
            IsAchived = true;
            jSignalOnAuthorizeSocialProfile.RemoveListener(OnAuthorizeSocialProfile);
        }
    }
}
