/*
 * Completes a tutorial step when a quest from QuestsListToNeedComplete raises the quest-complete
 * signal, or passes the pre-activation check when user data already marks such a quest Completed.
 * Activate attaches the handler, which detaches itself on a match. Launching any hint also
 * detaches it, through a listener set up once after injection.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    #region Using

    using global::AllaVex.GameLogic.Quests;
    using global::AllaVex.GameLogic.TutorialAndHintsSystem.Hints;

    #endregion

    public class TutorialActionClaimQuestAward : TutorialAction
    {
        public System.Collections.Generic.List<Assets.LanraRa.Utilities.Id<IQuest>> QuestsListToNeedComplete =
            new System.Collections.Generic.List<Assets.LanraRa.Utilities.Id<IQuest>>();

        [Inject] public SignalLaunchHint jSignalLaunchHint { get; set; }
        [Inject] public IUserQuestData UserQuestData { get; set; }
        [Inject] public SignalOnQuestComplete jSignalOnQuestComplete { get; set; }
        
        [PostConstruct]
        public void PostConstruct()
        {
            // Every hint launch, for any hint, removes this action's quest listener, so a step
            // activated before a hint starts no longer completes through the signal.
            jSignalLaunchHint.AddListener((signal, objects) => jSignalOnQuestComplete.RemoveListener(OnQuestAwardClaimed));
        }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc.Invoke())
                return true;

            foreach (var quest in UserQuestData.UserQuestsData)
            {
                // Returns on the first listed quest whose state is Completed; user quests outside
                // the list are skipped.
                if (QuestsListToNeedComplete.Contains(quest.QuestId) && quest.QuestState == UserQuestStates.Completed)
                {
                    return true;
                }
            }

            return false;
        }


        public override void Activate()
        {
            base.Activate();
            jSignalOnQuestComplete.RemoveListener(OnQuestAwardClaimed);
            jSignalOnQuestComplete.AddListener(OnQuestAwardClaimed);
        }

        private void OnQuestAwardClaimed(IQuest quest, UnityEngine.Transform t)
        {
            if (QuestsListToNeedComplete.Contains(quest.QuestId))
            {
                // There is no DoCompleteAction override here, so the handler unsubscribes itself
                // before completing.
                jSignalOnQuestComplete.RemoveListener(OnQuestAwardClaimed);
                DoCompleteAction();
            }
        }
    }
}
