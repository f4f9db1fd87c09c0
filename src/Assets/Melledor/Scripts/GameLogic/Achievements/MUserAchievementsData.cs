/*
 * Holds the player's achievements, deserialized from JSON and then split by Init. The "completed"
 * entries land in _completedAchievements. Init puts earned achievements whose award is not taken
 * (AwardTaken 0) into UserAchievements, followed by a fresh unearned entry for each balance
 * achievement not in the completed list. Entries with AwardTaken 1 go to CompletedAchievements.
 * Init then dispatches the init signal and, when a claimable award exists, the cup signal. When
 * SignalOnAwardTaken fires, the taken achievement moves from UserAchievements to
 * CompletedAchievements and the change is broadcast.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AllaVex.GameLogic.Achievements.api;
using strange.extensions.injector.api;
using System.Linq;
using AllaVex.GameLogic.Achievements.impl;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers;

namespace AllaVex.GameLogic.Achievements
{
    public class MUserAchievementsData : IUserAchievementsData
    {
        #region Fields

        /// <summary>
        /// Json.NET fills this private field from the "completed" key because of the JsonProperty
        /// attribute.
        /// </summary>
        [JsonProperty("completed")]
        private List<IUserAchievement> _completedAchievements = new List<IUserAchievement>();

        #endregion

        #region Injects

        [Inject, JsonIgnore]
        public IAchievementsData jAchievementsData { get; set; }

        [Inject, JsonIgnore]
        public IInjectionBinder jInjectionBinder { get; set; }

        [Inject]
        public SignalOnUserAchievmentsInit jSignalOnUserAchievmentsInit { get; set; }

        [Inject]
        public SignalShowAchievementCupOverBuilding jSignalShowAchievementCupOverBuilding { get; set; }

        #endregion

        #region Serialized Properties

        [JsonIgnore]
        public List<IUserAchievement> UserAchievements { get; set; }

        /// <summary>
        /// This property has no JsonIgnore, so Json.NET also reads and writes it under its own
        /// name.
        /// </summary>
        public List<IUserAchievement> CompletedAchievements { get; set; }

        #endregion

        #region Event Injects

        [Inject, JsonIgnore]
        public SignalOnAwardTaken jSignalOnAwardTaken { get; set; }

        [Inject, JsonIgnore]
        public OnAchievementsChangedSignal jOnAchievementsChangedSignal { get; set; }
        #endregion

        /// <summary>
        /// This count depends on Init having run, because UserAchievements is null before then. Two
        /// earned entries with AwardTaken 0 and one unearned entry give 2.
        /// </summary>
        public int UnclaimedAchivementAmount
        {
            get
            {
                var awardsCount = 0;
                for (int i = 0; i < this.UserAchievements.Count; i++)
                {
                    var achievement = this.UserAchievements[i];
                    if (achievement.IsEarned && achievement.AwardTaken == 0)
                    {
                        awardsCount++;
                    }
                }

                return awardsCount;
            }
        }

        public void Init()
        {
            // The listener is added on each call to Init. CompletedAchievements is appended to
            // without being cleared.
            this.jSignalOnAwardTaken.AddListener(RemoveAchievement);
            UserAchievements = new List<IUserAchievement>();

            //this condition protects us from current server realization returning null instead of empty collection
            if (_completedAchievements == null)
                _completedAchievements = new List<IUserAchievement>();

            //this condition protects us from current server realization returning null instead of empty collection
            if (CompletedAchievements == null)
                CompletedAchievements = new List<IUserAchievement>();

            // Entries with AwardTaken 0 are earned and waiting to be claimed. An AwardTaken value
            // other than 0 or 1 puts the entry in neither list, although its ID still blocks a
            // fresh entry below.
            foreach (var completedAchievement in _completedAchievements.Where(a => a.AwardTaken == 0))
            {
                completedAchievement.IsEarned = true;
                completedAchievement.InitWithProgress();
                UserAchievements.Add(completedAchievement);
            }

            foreach (var completedAchievement in _completedAchievements.Where(a => a.AwardTaken == 1))
            {
                completedAchievement.IsEarned = true;
                CompletedAchievements.Add(completedAchievement);
            }

            // The filter keeps only balance achievements whose ID is absent from the completed
            // list. UserAchievements then holds only those completed IDs and entries added by this
            // loop, so the inner check skips repeated IDs within the balance list.
            foreach (var achievement in jAchievementsData.Achievements.Where((a) => _completedAchievements.FirstOrDefault((ach) => ach.BalanceID == a.AchievementID) == null))
            {
                var isAlreadyAdded = false;
                foreach (var userAchievement in UserAchievements)
                {
                    if(userAchievement.BalanceID == achievement.AchievementID)
                    {
                        isAlreadyAdded = true;
                        break;
                    }
                }

                if(isAlreadyAdded)
                    continue;
                
                // Each missing achievement gets a fresh instance from the injection binder,
                // starting unearned with no award taken.
                var uAchivement = jInjectionBinder.GetInstance<IUserAchievement>();
                uAchivement.BalanceID = achievement.AchievementID;
                uAchivement.AwardTaken = 0;
                uAchivement.IsEarned = false;

                uAchivement.InitWithProgress();

                UserAchievements.Add(uAchivement);
            }

            this.jSignalOnUserAchievmentsInit.Dispatch();

            // Claimable entries are added before unearned ones, so index 0 is earned exactly when
            // at least one award is waiting to be claimed.
            if (UserAchievements.Count > 0 && UserAchievements[0].IsEarned)
            {
                this.jSignalShowAchievementCupOverBuilding.Dispatch();
            }
        }

        private void RemoveAchievement(IUserAchievement userAchievement, List<Quests.IAwardAction> awardActions)
        {
            // The achievement is added to CompletedAchievements even if Remove finds nothing.
            // Listeners receive the live UserAchievements list, not a copy.
            this.UserAchievements.Remove(userAchievement);
            this.CompletedAchievements.Add(userAchievement);
            jOnAchievementsChangedSignal.Dispatch(UserAchievements);
        }
    }
}
