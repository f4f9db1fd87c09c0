/*
 * Contract for a quest. It covers the balance fields read from the server quest list under the
 * JSON names shown, the user's status and per-condition progress, the injected signals and
 * services, and the lifecycle calls.
 */
namespace AllaVex.GameLogic.Quests
{
    using System.Collections.Generic;
    using Assets.LanraRa.Utilities;
    using BuildingSystem.City.Models.Api;
    using Common.Controllers.Signals;
    using GameLogic.ServerCommunication.Models.Api;
    using Localization;
    using Newtonsoft.Json;
    using PlayerProfile.Models.Api;
    using UnityEngine;

    public interface IQuest
    {
        /***********************************************************************/
        /// BALANCE DATA
        [JsonProperty("quest_id")]
        Id<IQuest> QuestId { get; set; }

        [JsonProperty("bss_id")]
        BusinessSectorsTypes BusinessSector { get; set; }

        [JsonProperty("show")]
        bool IsDialogShow { get; set; }

        [JsonProperty("conditions_unlock")]
        List<ICondition> UnlockConditions { get; set; }

        [JsonProperty("conditions_achieve")]
        List<ICondition> AchiveConditions { get; set; }

        [JsonProperty("award_actions")]
        List<IAwardAction> AwardActions { get; set; }

        string Title { get; }

        string Description { get; }

        /***********************************************************************/
        // USER STATES DATA
        [JsonProperty("status")]
        UserQuestStates QuestState { get; set; }

        /// <summary>
        /// Progress objects for the achieve conditions, matched to AchiveConditions by ConditionId.
        /// </summary>
        [JsonProperty("conditions_current_achieve")]
        List<ICondition> AchiveConditionsStates { get; set; }



        /// <summary>
        /// In Quest, InitFromPrototype takes over another quest's definitions, and InitServerData
        /// prepares a prototype's conditions and awards from their server parameters.
        /// </summary>
        void InitFromPrototype(IQuest prototype);
        void InitServerData();

        SignalOnQuestUnlock jSignalOnQuestUnlock { get; set; }
        SignalOnQuestStart jSignalOnQuestStart { get; set; }
        SignalOnQuestAchive jSignalOnQuestAchive { get; set; }
        SignalOnQuestComplete jSignalOnQuestComplete { get; set; }

        bool IsActive { get; }
        IPlayerProfile jPlayerProfile { get; set; }
        IServerCommunicator jServerCommunicator { get; set; }
        SignalOnQuestCompletedOnServer jSignalOnQuestCompletedOnServer { get; set; }
        /// <summary>
        /// In Quest, InitUserQuest wires conditions according to QuestState, StartQuest acts only
        /// on an available quest, and CollectAward acts only on an achieved one.
        /// </summary>
        void InitUserQuest();
        void StartQuest();
        void CollectAward(Transform view);
    }
}
