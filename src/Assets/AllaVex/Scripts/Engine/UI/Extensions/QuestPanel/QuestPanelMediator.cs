using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.Quests;
using UnityEngine;

namespace AllaVex.Engine.UI.Extensions.QuestPanel
{
    /// <summary>
    /// Mediator of the quests panel: shows it when the HUD's quests button asks (<see cref="SignalShowQuestPanel"/>),
    /// gives the player the award of the quest claimed in it (<see cref="IQuest.CollectAward"/>) and, while it is
    /// shown, reads the quests again when one of them changes state.
    /// </summary>
    public class QuestPanelMediator : UIPanelMediator
    {
        [Inject]
        public QuestPanelView View { get; set; }

        [Inject]
        public SignalShowQuestPanel jSignalShowQuestPanel { get; set; }

        [Inject]
        public SignalOnQuestsLoaded jSignalOnQuestsLoaded { get; set; }

        [Inject]
        public SignalOnQuestUnlock jSignalOnQuestUnlock { get; set; }

        [Inject]
        public SignalOnQuestStart jSignalOnQuestStart { get; set; }

        [Inject]
        public SignalOnQuestAchive jSignalOnQuestAchive { get; set; }

        [Inject]
        public SignalOnQuestComplete jSignalOnQuestComplete { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();

            jSignalShowQuestPanel.AddListener(ShowPanel);
            jSignalOnQuestsLoaded.AddListener(RefreshIfVisible);
            jSignalOnQuestUnlock.AddListener(OnQuestChanged);
            jSignalOnQuestStart.AddListener(OnQuestChanged);
            jSignalOnQuestAchive.AddListener(OnQuestChanged);
            jSignalOnQuestComplete.AddListener(OnQuestCompleted);
            View.OnClaimAwardSignal.AddListener(OnClaimAward);
        }

        public override void OnRemove()
        {
            jSignalShowQuestPanel.RemoveListener(ShowPanel);
            jSignalOnQuestsLoaded.RemoveListener(RefreshIfVisible);
            jSignalOnQuestUnlock.RemoveListener(OnQuestChanged);
            jSignalOnQuestStart.RemoveListener(OnQuestChanged);
            jSignalOnQuestAchive.RemoveListener(OnQuestChanged);
            jSignalOnQuestComplete.RemoveListener(OnQuestCompleted);
            View.OnClaimAwardSignal.RemoveListener(OnClaimAward);

            base.OnRemove();
        }

        /// <summary>The player tapped the quests button of the HUD.</summary>
        private void ShowPanel()
        {
            View.Initialize(null);
            View.Show();
        }

        private void OnClaimAward(IQuest quest, Transform awardSource)
        {
            quest.CollectAward(awardSource);
        }

        private void OnQuestChanged(IQuest quest)
        {
            RefreshIfVisible();
        }

        private void OnQuestCompleted(IQuest quest, Transform awardSource)
        {
            RefreshIfVisible();
        }

        private void RefreshIfVisible()
        {
            if (View.Visible)
            {
                View.Refresh();
            }
        }
    }
}
