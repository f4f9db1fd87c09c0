/*
 * Quest contract. A quest has unlock conditions, achieve conditions with a separate list of their
 * states, award actions and a state. It exposes four signals, for unlock, start, achieve and
 * complete. It is built from server data or from another quest passed as a prototype.
 */
namespace AllaVex.GameLogic.Quests
{
    using System.Collections.Generic;
    using BuildingSystem.City.Models.Api;
    using Assets.LanraRa.Utilities;
    using UnityEngine;

    public enum UserQuestStates
    {
        /// <summary>
        /// Values start at 1, so default(UserQuestStates), which is 0, names no state.
        /// </summary>
        Unavailable                                     = 1,
        Avaliable                                       = 2,
        InProgress                                      = 3,
        Achived                                         = 4,
        Completed                                       = 5
    }

    public interface IQuest
    {
        void InitServerData();
        void InitFromPrototype(IQuest prototype);
        Id<IQuest> QuestId { get; set; }
        string Title { get; }
        string Description { get; }
        BusinessSectorsTypes BusinessSector { get; set; }
        string DialogText { get; }
        bool IsDialogShow { get; set; }
        List<ICondition> UnlockConditions { get; set; }
        List<ICondition> AchiveConditions { get; set; }
        List<IAwardAction> AwardActions { get; set; }
        UserQuestStates QuestState { get; set; }
        List<ICondition> AchiveConditionsStates { get; set; }

        void InitUserQuest();
        void StartQuest();
        /// <summary>
        /// Takes a Unity Transform, so collecting an award needs a scene object to be passed in.
        /// </summary>
        void CollectAward(Transform view);
        SignalOnQuestUnlock jSignalOnQuestUnlock { get; set; }
        SignalOnQuestStart jSignalOnQuestStart { get; set; }
        SignalOnQuestAchive jSignalOnQuestAchive { get; set; }
        SignalOnQuestComplete jSignalOnQuestComplete { get; set; }
        /// <summary>
        /// Read-only, unlike QuestState, which callers can set directly.
        /// </summary>
        bool IsActive { get; }
    }
}
