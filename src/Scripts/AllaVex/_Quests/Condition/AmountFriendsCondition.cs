/*
 * Tracks a quest condition that is met once the player's in-game friend count reaches
 * FriendsCount. The target comes from the balance parameter value_1 or is copied from a prototype.
 * Saved progress comes from the state parameter with the same key and is cut to the target. After
 * StartEvaluateCondition, each friend-count signal raises the stored count to the highest value
 * seen. CheckForAchiev caps the count at the target, sets IsAchived and unsubscribes; while the
 * target is unmet, each signal dispatches an achievement update instead.
 */
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;

/// <summary>
/// Условие: иметь в игре заданное количество друзей из социальной сети.
/// Количество друзей приходит, когда загружается список друзей (OnFriendsAmountCheckSignal).
/// </summary>
public class AmountFriendsCondition : Condition, IAmountFriendsCondition
{
    private int _friendsAmount;

    public int FriendsCount { get; set; }

    [Inject]
    public OnFriendsAmountCheckSignal jOnFriendsAmountCheckSignal { get; set; }
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public override string Description
    {
        get { return LocalizationUtils.SafeFormat(base.Description, _friendsAmount, FriendsCount); }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            FriendsCount = result;
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // On a failed parse, TryParse leaves _friendsAmount at 0. The cap below compares against
        // FriendsCount, so the target has to be set first.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _friendsAmount);
        if (_friendsAmount > FriendsCount)
            _friendsAmount = FriendsCount;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IAmountFriendsCondition;
        if (origCondition != null)
            FriendsCount = origCondition.FriendsCount;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IAmountFriendsCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IAmountFriendsCondition;
        if (result == null) return;
        result.FriendsCount = FriendsCount;
    }

    public override Requirement GetConditionRequirement()
    {
        // Passes 0, the target and the current friend count.
        return new Requirement(0, FriendsCount, _friendsAmount);
    }

    public override void StartEvaluateCondition()
    {
        jOnFriendsAmountCheckSignal.AddListener(OnFriendsAmountChecked);
    }

    private void OnFriendsAmountChecked(int friendsAmount)
    {
        // Only a higher count is kept: with 3 stored, a signal of 2 leaves 3 and still dispatches
        // the update.
        if (friendsAmount > _friendsAmount)
            _friendsAmount = friendsAmount;

        if (!CheckForAchiev())
            jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckForAchiev()
    {
        // With a target of 5 and a count of 7, progress is cut to 5 before the condition is marked
        // achieved.
        if (_friendsAmount >= FriendsCount)
        {
            _friendsAmount = FriendsCount;
            IsAchived = true;
            jOnFriendsAmountCheckSignal.RemoveListener(OnFriendsAmountChecked);
            return true;
        }

        return false;
    }

    public override void InitLocalStateData()
    {
        CheckForAchiev();
    }
}
