/*
 * Condition counting burger game wins toward TargetCountOfWins, read from the balance "value_1".
 * CurrentCountOfWins comes from the state's "value_1" or the prototype copy and rises on each
 * SignalOnPlayerWinBurgers. The condition is met when the count reaches the target, and the
 * listener is then removed.
 */
using Assets.Scripts.Engine.UI.Views.Restaurant;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilities;

public class WinBurgerGameCondition : Condition, IWinBurgerGameCondition
{
    [Inject]
    public SignalOnPlayerWinBurgers jSignalOnPlayerWinBurgers { get; set; }
    
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public int TargetCountOfWins { get; set; }
    
    public int CurrentCountOfWins { get; set; }

    protected override ICondition GetNewConditionInstance
    {
        get { return jInjectionBinder.GetInstance<IWinBurgerGameCondition>(); }
    }

    /// <summary>
    /// Only checks the stored counts; nothing is read from city statistics.
    /// </summary>
    public override void InitLocalStateData()
    {
        CheckForAchieve();
    }

    public override void InitServerBalanceData()
    {
        int count;
        
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"),out count))
        {
            TargetCountOfWins = count;
        }
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();

        int count;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out count))
        {
            CurrentCountOfWins = count;
        }
    }

    /// <summary>
    /// Copies both the target and the current count from the prototype.
    /// </summary>
    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);

        IWinBurgerGameCondition winBurgerGameCondition = condition as IWinBurgerGameCondition;

        if (winBurgerGameCondition != null)
        {
            TargetCountOfWins = winBurgerGameCondition.TargetCountOfWins;
            CurrentCountOfWins = winBurgerGameCondition.CurrentCountOfWins;
        }
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);

        IWinBurgerGameCondition winBurgerGameCondition = target as IWinBurgerGameCondition;

        if (winBurgerGameCondition == null)
        {
            return;
        }

        winBurgerGameCondition.TargetCountOfWins = TargetCountOfWins;
        winBurgerGameCondition.CurrentCountOfWins = CurrentCountOfWins;
    }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, TargetCountOfWins, CurrentCountOfWins);
    }

    public override void StartEvaluateCondition()
    {
        if (!CheckForAchieve())
        {
            // Removing before adding leaves a single registration after repeated calls.
            jSignalOnPlayerWinBurgers.RemoveListener(OnPlayerWinBurgers);
            jSignalOnPlayerWinBurgers.AddListener(OnPlayerWinBurgers);
        }
    }

    /// <summary>
    /// Sends an update on every win, including the one that meets the target; e.g. target 3 with
    /// count 2 becomes 3, which is achieved, detached and updated.
    /// </summary>
    private void OnPlayerWinBurgers()
    {
        CurrentCountOfWins += 1;

        CheckForAchieve();
        jOnAchievementUpdateSignal.Dispatch(this);
    }

    /// <summary>
    /// A target of 0, the default when none was set, is met immediately.
    /// </summary>
    private bool CheckForAchieve()
    {
        if (CurrentCountOfWins >= TargetCountOfWins)
        {
            IsAchived = true;
            jSignalOnPlayerWinBurgers.RemoveListener(OnPlayerWinBurgers);
            return true;
        }

        return false;
    }
}
