/*
 * Condition met once the player's level reaches UserLevelToAchive, read from "value_1". The
 * current level is always read from jPlayerProfile and checked on state init, local init,
 * evaluation start and each level-up signal. Displayed values are shifted up by one.
 */
namespace AllaVex.GameLogic.Quests
{
    using PlayerProfile.Models.Api;
    using Utilites;

    public class UserLevelAchivedCondition : Condition, IUserLevelAchivedCondition
    {
        /// <summary>
        /// Last level read from the profile, clamped to the target once met.
        /// </summary>
        private int _currentLevel;

        public int UserLevelToAchive { get; set; }

        [Inject]
        public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
        
        [Inject]
        public UserLevelUpSignal jUserLevelUpSignal { get; set; }

        public override string Description
        {
            // Shows the target plus one, e.g. UserLevelToAchive 4 shows 5.
            get { return LocalizationUtils.SafeFormat(base.Description, UserLevelToAchive + 1); }
        }

        public override void InitServerBalanceData()
        {
            int levelToAchive;
            
            if (int.TryParse(Utilities.SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out levelToAchive))
            {
                UserLevelToAchive= levelToAchive;
            }
        }

        public override void InitServerStatesData()
        {
            // Does not read ServerParams; state comes from the player profile instead.
            CheckForAchiev();
        }

        public override void InitFromPrototype(ICondition condition)
        {
            base.InitFromPrototype(condition);

            // Casts to the concrete class, so only a UserLevelAchivedCondition prototype passes
            // its target on; any other implementation leaves it unchanged.
            UserLevelAchivedCondition userLevelAchived = condition as UserLevelAchivedCondition;

            if (userLevelAchived == null)
            {
                return;
            }

            UserLevelToAchive = userLevelAchived.UserLevelToAchive;
        }

        /// <summary>
        /// Adds the listener before checking; if the level is already met, the check removes it
        /// immediately.
        /// </summary>
        public override void StartEvaluateCondition()
        {
            jUserLevelUpSignal.AddListener(OnUserLevelUp);
            CheckForAchiev();
        }

        public override Requirement GetConditionRequirement()
        {
            // E.g. target 4 with current 2 gives (0, 5, 3); once met, current is clamped, so it
            // shows 5 of 5.
            return new Requirement(0, UserLevelToAchive + 1, _currentLevel + 1);
        }

        /// <summary>
        /// Dispatches only when this level-up meets the target; earlier level-ups send nothing.
        /// </summary>
        private void OnUserLevelUp(LevelUpStructure levelUp)
        {
            if (CheckForAchiev())
            {
                jOnAchievementUpdateSignal.Dispatch(this);
            }
        }

        private bool CheckForAchiev()
        {
            _currentLevel = jPlayerProfile.CurrentLevelData.CurrentLevel;

            if (_currentLevel >= UserLevelToAchive)
            {
                _currentLevel = UserLevelToAchive;
                IsAchived = true;
                jUserLevelUpSignal.RemoveListener(OnUserLevelUp);
                return true;
            }

            return false;
        }

        protected override ICondition GetNewConditionInstance
        {
            get { return jInjectionBinder.GetInstance<IUserLevelAchivedCondition>(); }
        }

        protected override void CopyMembers(ICondition target)
        {
            base.CopyMembers(target);
            IUserLevelAchivedCondition userLevelAchived = target as IUserLevelAchivedCondition;

            if (userLevelAchived != null)
            {
                userLevelAchived.UserLevelToAchive = UserLevelToAchive;
            }
        }

        public override void InitLocalStateData()
        {
            CheckForAchiev();
        }
    }
}
