/*
 * Fallback condition: it parses no parameters and reports an all-zero requirement. When evaluation
 * starts it only logs a warning with its id, type and state, and sets no achievement itself.
 */
namespace AllaVex.GameLogic.Quests
{
    using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;

    public class UnknownCondition : Condition, IUnknownCondition
    {
        [Inject]
        public IDebug JDebug { get; set; }

        public override void InitServerBalanceData()
        {
        }

        public override Requirement GetConditionRequirement()
        {
            return new Requirement(0,0,0);
        }

        public override void StartEvaluateCondition()
        {
            JDebug.LogWarning(string.Format("UnknownCondition.StartEvaluateCondition ConditionId: {0}, ConditionType:{1}, ConditionState: {2}", ConditionId, ConditionType, ConditionState), false);
        }

        public override void InitLocalStateData()
        {
        }
    }
}
