/*
 * Models one quest that moves through the states Unavailable, Avaliable, InProgress, Achived and
 * Completed. Balance prototypes are prepared with InitServerData. A quest instance gets its
 * definitions through InitFromPrototype, or from deserialization, and InitUserQuest then wires its
 * conditions according to the stored QuestState; InitUserQuest reads AchiveConditions and
 * UnlockConditions, so those must be filled first. Signals from unlock conditions drive
 * OnUnlockConditionStateChanged, which unlocks and starts the quest. Signals from achieve
 * conditions drive OnAchiveConditionStateChanged, which marks it achieved, and CollectAward
 * completes it. Each transition calls the server and raises an injected signal, changing local
 * state without waiting for the reply.
 */
namespace AllaVex.GameLogic.Quests
{
    using System.Collections.Generic;
    using Assets.LanraRa.Utilities;
    using BuildingSystem.City.Models.Api;
    using System;
    using Common.Controllers.Signals;
    using GameLogic.ServerCommunication.Models.Api;
    using Localization;
    using Newtonsoft.Json;
    using PlayerProfile.Models.Api;
    using UnityEngine;

    public class Quest : IQuest
    {


        /// <summary>
        /// Starts with empty lists so InitUserQuest can call Count and Find on
        /// AchiveConditionsStates and AchiveConditions even when no data has set them.
        /// </summary>
        public Quest()
        {
            AchiveConditionsStates = new List<ICondition>();
            AchiveConditions = new List<ICondition>();
            UnlockConditions = new List<ICondition>();
        }

        /// <summary>
        /// Assigns the prototype's list references rather than copying them, so this quest and the
        /// prototype share the same condition and award objects. AchiveConditionsStates and
        /// QuestState are left untouched, which keeps per-user progress separate.
        /// </summary>
        public void InitFromPrototype(IQuest prototype)
        {
            QuestId = prototype.QuestId;
            UnlockConditions = prototype.UnlockConditions;
            AchiveConditions = prototype.AchiveConditions;
            AwardActions = prototype.AwardActions;
            BusinessSector = prototype.BusinessSector;
            IsDialogShow = prototype.IsDialogShow;
        }

        /// <summary>
        /// Prepares balance data after loading: each unlock condition, achieve condition and award
        /// action parses its own server parameters. A list that is null is skipped.
        /// </summary>
        public void InitServerData()
        {


            if (UnlockConditions != null)
            {
                foreach (ICondition unlockCondition in UnlockConditions)
                {
                    unlockCondition.InitServerBalanceData();
                }
            }

            if (AchiveConditions != null)
            {
                foreach (ICondition achiveCondition in AchiveConditions)
                {
                    achiveCondition.InitServerBalanceData();
                }
            }

            if (AwardActions != null)
            {
                foreach (IAwardAction awardAction in AwardActions)
                {
                    awardAction.InitServerData();
                }
            }
        }

        [JsonProperty("quest_id")] public Id<IQuest> QuestId { get; set; }

        /// <summary>
        /// Looks up localized text under a key built from the id, e.g. id 12 gives
        /// "OBJECT_QUEST_12"; Description and DialogText use the same scheme with their own
        /// prefixes.
        /// </summary>
        public string Title
        {
            get
            {
                String title = Singleton<LocalizationMLS>.Instance.GetText(string.Format("OBJECT_QUEST_{0}", QuestId.Value));
                return title;
            }
        }

        public string Description
        {
            get
            {
                String desription = Singleton<LocalizationMLS>.Instance.GetText(string.Format("OBJECT_QUEST_DSCR_{0}", QuestId.Value));

                return desription;
            }
        }

        [JsonProperty("bss_id")] 
        public BusinessSectorsTypes BusinessSector { get; set; }

        public string DialogText
        {
            get
            {
                return Singleton<LocalizationMLS>.Instance.GetText(string.Format("OBJECT_QUEST_MSG_ON_COMPLETE_{0}", QuestId.Value));
            }
        }

        [JsonProperty("show")] public bool IsDialogShow { get; set; }

        [JsonProperty("conditions_unlock")] public List<ICondition> UnlockConditions { get; set; }

        [JsonProperty("conditions_achieve")] public List<ICondition> AchiveConditions { get; set; }

        [JsonProperty("award_actions")] public List<IAwardAction> AwardActions { get; set; }

        [JsonProperty("status")] public UserQuestStates QuestState { get; set; }
        /// <summary>
        /// User-side progress objects for the achieve conditions, matched to AchiveConditions by
        /// ConditionId in InitUserQuest.
        /// </summary>
        [JsonProperty("conditions_current_achieve")] public List<ICondition> AchiveConditionsStates { get; set; }

        [Inject] public SignalOnQuestUnlock jSignalOnQuestUnlock { get; set; }
        [Inject] public SignalOnQuestStart jSignalOnQuestStart { get; set; }
        [Inject] public SignalOnQuestAchive jSignalOnQuestAchive { get; set; }
        [Inject] public SignalOnQuestComplete jSignalOnQuestComplete { get; set; }

        /// <summary>
        /// True from unlock until every achieve condition is met.
        /// </summary>
        public bool IsActive
        {
            get { return QuestState == UserQuestStates.Avaliable || QuestState == UserQuestStates.InProgress; }
        }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }
        
        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }
        
        [Inject]
        public SignalOnQuestCompletedOnServer jSignalOnQuestCompletedOnServer { get; set; }

        public void InitUserQuest()
        {
            // Any achieve condition missing from the user data is filled in with the prototype's
            // own object, matched by ConditionId; e.g. prototypes A, B, C with only state A adds B
            // and C. The count check skips this when there are already at least as many states as
            // prototypes.
            if (AchiveConditionsStates.Count < AchiveConditions.Count)
            {
                foreach (ICondition achiveCondition in AchiveConditions)
                {
                    ICondition conditionExist = AchiveConditionsStates.Find(curr => curr.ConditionId == achiveCondition.ConditionId);

                    if (conditionExist == null)
                    {
                        AchiveConditionsStates.Add(achiveCondition);
                    }
                }
            }

            // Starts true, so an InProgress quest with no achieve conditions goes straight to
            // VerifayQuestFinished below.
            bool allConditionsAchived = true;
            foreach (ICondition achiveConditionsState in AchiveConditionsStates)
            {
                ICondition prototypeCondition = AchiveConditions.Find(curr => achiveConditionsState.ConditionId == curr.ConditionId);

                // Restores balance values such as targets from the matching prototype before any
                // server state is read or evaluation starts.
                achiveConditionsState.InitFromPrototype(prototypeCondition);

                if (QuestState == UserQuestStates.InProgress || QuestState == UserQuestStates.Achived)
                {
                    achiveConditionsState.InitServerStatesData();
                }

                if (QuestState == UserQuestStates.InProgress)
                {
                    achiveConditionsState.StartEvaluateCondition();
                    achiveConditionsState.SignalOnAchived.AddListener(OnAchiveConditionStateChanged);
                }

                allConditionsAchived &= achiveConditionsState.IsAchived;
            }

            // A locked quest listens to its unlock conditions. The listener is attached before
            // evaluation and local seeding, so a SignalOnAchived raised by those calls already
            // reaches OnUnlockConditionStateChanged. With an empty UnlockConditions list no
            // listener is added, and nothing here moves the quest out of Unavailable.
            if (QuestState == UserQuestStates.Unavailable)
            {
                foreach (ICondition condition in UnlockConditions)
                {
                    condition.SignalOnAchived.AddListener(OnUnlockConditionStateChanged);
                    condition.StartEvaluateCondition();
                    condition.InitLocalStateData();
                }
            }

            if (QuestState == UserQuestStates.InProgress)
            {
                if (allConditionsAchived)
                {
                    VerifayQuestFinished();
                }
            }

            // Only acts when QuestState is Avaliable; for every other state it does nothing.
            StartQuest();
        }

        /// <summary>
        /// Moves an available quest to InProgress at once. The server callback is empty, so local
        /// state does not wait for the reply.
        /// </summary>
        public void StartQuest()
        {
            if (QuestState == UserQuestStates.Avaliable)
            {
                jServerCommunicator.StartQuest(QuestId, () =>
                {
                });

                QuestState = UserQuestStates.InProgress;
                StartLiseningAchiveConditions();
                jSignalOnQuestStart.Dispatch(this);
            }
        }

        /// <summary>
        /// Only an achieved quest can be collected. It is marked Completed and the complete signal
        /// is sent before the server answers. The awards returned by the server are then
        /// initialized and executed in order and reported through jSignalOnQuestCompletedOnServer.
        /// </summary>
        public void CollectAward(Transform view)
        {
            if (QuestState == UserQuestStates.Achived)
            {
                QuestState = UserQuestStates.Completed;
                jSignalOnQuestComplete.Dispatch(this, view);
                jServerCommunicator.CollectQuest(QuestId, jPlayerProfile.UserCity.Id, (awards) =>
                {
                    foreach (IAwardAction award in awards)
                    {
                        award.InitServerData();
                        award.Execute();
                    }

                    jSignalOnQuestCompletedOnServer.Dispatch(this, awards);

                });
            }
        }

        /// <summary>
        /// Attaches the listener before starting evaluation, so a SignalOnAchived raised during
        /// StartEvaluateCondition is already heard.
        /// </summary>
        protected virtual void StartLiseningAchiveConditions()
        {
            foreach (ICondition achiveConditionState in AchiveConditionsStates)
            {
                achiveConditionState.SignalOnAchived.AddListener(OnAchiveConditionStateChanged);
                achiveConditionState.StartEvaluateCondition();
            }
        }

        /// <summary>
        /// Ignores signals unless the quest is InProgress, e.g. late ones after it was achieved.
        /// Finishes only when every progress object reports IsAchived.
        /// </summary>
        protected virtual void OnAchiveConditionStateChanged(ICondition sender)
        {
            if (QuestState != UserQuestStates.InProgress)
            {
                return;
            }

            bool allAchived = true;

            foreach (ICondition condition in AchiveConditionsStates)
            {
                allAchived &= condition.IsAchived;
            }

            if (allAchived)
            {
                VerifayQuestFinished();
            }
        }

        /// <summary>
        /// Marks the quest Achived locally without waiting for the server. It then detaches from
        /// the achieve conditions so later signals are not handled, and announces the change.
        /// </summary>
        protected virtual void VerifayQuestFinished()
        {
            jServerCommunicator.VerifyQuestFinished(QuestId, () =>
            {
            });
            QuestState = UserQuestStates.Achived;

            foreach (ICondition achiveCondition in AchiveConditionsStates)
            {
                achiveCondition.SignalOnAchived.RemoveListener(OnAchiveConditionStateChanged);
            }

            jSignalOnQuestAchive.Dispatch(this);
        }

        /// <summary>
        /// Ignores signals once the quest has left Unavailable. When every unlock condition is met,
        /// it reports the unlock to the server, becomes Avaliable, detaches and dispatches the
        /// unlock signal. StartQuest then moves it to InProgress at once, so an unlocked quest does
        /// not stay Avaliable.
        /// </summary>
        protected virtual void OnUnlockConditionStateChanged( ICondition sender)
        {
            if (QuestState != UserQuestStates.Unavailable)
            {
                return;
            }

            bool allAchived = true;

            foreach (ICondition condition in UnlockConditions)
            {
                allAchived &= condition.IsAchived;
            }

            if (allAchived)
            {
                jServerCommunicator.VerifyQuestUnlocked(QuestId, () =>
                {
                });
                QuestState = UserQuestStates.Avaliable;

                foreach (ICondition condition in UnlockConditions)
                {
                    condition.SignalOnAchived.RemoveListener(OnUnlockConditionStateChanged);
                }

                jSignalOnQuestUnlock.Dispatch(this);
                StartQuest();
            }
        }
    }
}
