/*
 * Condition counting free casino spins toward FreeSpinCountToComplete. The target comes from the
 * balance "value_1", and the state's "value_1" gives the spins already done. Each
 * SignalOnFreeSpinCompleted adds one until the target is met, after which the listener is removed.
 * Evaluate only ever sets IsAchived to true. The requirement carries the casino building's type id
 * as its first value.
 */
namespace AllaVex.GameLogic.Quests
{
    using BuildingSystem.MapObjects.Models.api;
    using Engine.UI.Views.Casino;
    using GameManager.Models.api;
    using Utilites;

    public class UseCasinoFreeSpinCondition : Condition, IUseCasinoFreeSpinCondition
    {
        public int FreeSpinCountToComplete { get; set; }
        public int FreeSpinCount { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }
        
        [Inject]
        public SignalOnFreeSpinCompleted jSignalOnFreeSpinCompleted { get; set; }

        public override string Description
        {
            get
            {
                return LocalizationUtils.SafeFormat(base.Description, FreeSpinCount, FreeSpinCountToComplete);
            }
        }

        /// <summary>
        /// Resets FreeSpinCount so the prototype, and anything copied from it, starts from zero.
        /// </summary>
        public override void InitServerBalanceData()
        {
            int count;
            if (int.TryParse(Utilities.SerializebleKeyValuePair.GetValue( ServerParams, "value_1"),out count))
            {
                FreeSpinCountToComplete = count;
            }

            FreeSpinCount = 0;
        }

        /// <summary>
        /// If the value does not parse, FreeSpinCount keeps its earlier value; in
        /// Quest.InitUserQuest that is the prototype's copied count, because InitFromPrototype runs
        /// first.
        /// </summary>
        public override void InitServerStatesData()
        {
            base.InitServerStatesData();
            
            int count;
            if (int.TryParse(Utilities.SerializebleKeyValuePair.GetValue( ServerParams, "value_1"),out count))
            {
                FreeSpinCount = count;
            }
        }

        /// <summary>
        /// Empty: progress comes only from server state and spin signals.
        /// </summary>
        public override void InitLocalStateData()
        {
        }

        public override void InitFromPrototype(ICondition condition)
        {
            base.InitFromPrototype(condition);
            IUseCasinoFreeSpinCondition useCasinoFreeSpinCondition = condition as IUseCasinoFreeSpinCondition;
            if (useCasinoFreeSpinCondition != null)
            {
                FreeSpinCountToComplete = useCasinoFreeSpinCondition.FreeSpinCountToComplete;
                FreeSpinCount = useCasinoFreeSpinCondition.FreeSpinCount;
            }
        }

        protected override ICondition GetNewConditionInstance
        {
            get { return jInjectionBinder.GetInstance<IUseCasinoFreeSpinCondition>(); }
        }

        protected override void CopyMembers(ICondition target)
        {
            base.CopyMembers(target);
            
            IUseCasinoFreeSpinCondition useCasinoFreeSpinCondition = target as IUseCasinoFreeSpinCondition;
            if (useCasinoFreeSpinCondition != null)
            {
                useCasinoFreeSpinCondition.FreeSpinCountToComplete = FreeSpinCountToComplete;
                useCasinoFreeSpinCondition.FreeSpinCount = FreeSpinCount;
            }
        }

        /// <summary>
        /// Reads jGameManager.GlobalCityMap.CasinoBuilding on every call and passes its type id,
        /// where the other conditions pass 0.
        /// </summary>
        public override Requirement GetConditionRequirement()
        {
            ICasinoBuilding casinoBuilding = jGameManager.GlobalCityMap.CasinoBuilding;
            return new Requirement(casinoBuilding.ObjectTypeID.Value, FreeSpinCountToComplete, FreeSpinCount);
        }

        /// <summary>
        /// Evaluates first, so an already met condition never starts listening; e.g. target 3 with
        /// 3 spins done.
        /// </summary>
        public override void StartEvaluateCondition()
        {
            Evaluate();

            if (!IsAchived)
            {
                jSignalOnFreeSpinCompleted.AddListener(OnFreeSpinCompleted);
            }
        }

        /// <summary>
        /// E.g. target 3 with count 2 becomes 3, which is achieved and removes the listener.
        /// </summary>
        private void OnFreeSpinCompleted()
        {
            FreeSpinCount += 1;
            Evaluate();

            if (IsAchived)
            {
                jSignalOnFreeSpinCompleted.RemoveListener(OnFreeSpinCompleted);
            }
        }

        /// <summary>
        /// Never resets to false, so a count above the target stays achieved.
        /// </summary>
        private void Evaluate()
        {
            if (FreeSpinCount >= FreeSpinCountToComplete)
            {
                IsAchived = true;
            }
        }
    }
}
