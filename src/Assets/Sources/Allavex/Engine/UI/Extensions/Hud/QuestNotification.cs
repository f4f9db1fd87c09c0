/*
 * Keeps the quest badge equal to the number of user quests in the Achived state, and broadcasts
 * that count through OnQuestNotificationChanged. The count is recomputed on enable and on every
 * quest-loaded, completed or achieved signal; the signal arguments are not used.
 */
using AllaVex.GameLogic.Quests;
using Assets.LanraRa.UI.Core.Signals;
using Assets.Scripts.Engine.UI.Views.Hud;
using strange.extensions.mediation.impl;
using UnityEngine;
using System.Linq;

namespace AllaVex.Engine.UI.Extensions.Hud
{
    public class QuestNotification : View
    {
        [SerializeField]
        private HudNotificationButton _questNotification;

        [Inject]
        public SignalOnQuestsLoaded jSignalOnQuestsLoaded { get; set; }

        [Inject]
        public SignalOnQuestComplete jSignalOnQuestComplete { get; set; }

        [Inject]
        public SignalOnQuestAchive jSignalOnQuestAchive { get; set; }

        [Inject]
        public IUserQuestData jUserQuestData { get; set; }

        [Inject]
        public OnQuestNotificationChanged jOnQuestNotificationChanged { get; set; }

        protected override void Start()
        {
            base.Start();

            // Listeners are added in Start, after base.Start.
            jSignalOnQuestsLoaded.AddListener(OnQuestLoaded);
            jSignalOnQuestComplete.AddListener(OnQuestCompleted);
            jSignalOnQuestAchive.AddListener(OnQuestAchived);
        }

        private void OnEnable()
        {
            UpdateQuestsCount();
        }

        private void OnQuestAchived(IQuest quest)
        {
            UpdateQuestsCount();
        }

        private void OnQuestCompleted(IQuest quest, Transform transform)
        {
            UpdateQuestsCount();
        }

        private void OnQuestLoaded()
        {
            UpdateQuestsCount();
        }

        private void UpdateQuestsCount()
        {
            // Recounts over the whole quest list each time. For example, three achieved quests
            // among ten shows 3, and a count of 0 hides the badge.
            int completeQuest = jUserQuestData.UserQuestsData.Where((q) => q.QuestState == UserQuestStates.Achived).ToList().Count;
            _questNotification.Value = completeQuest;

            // Dispatched after the badge is set, with the same count, even when the count has not
            // changed.
            jOnQuestNotificationChanged.Dispatch(completeQuest);
        }
    }
}
