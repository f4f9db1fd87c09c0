/*
 * A balance definition of one achievement, read from JSON keys id, unlock_conditions and
 * award_actions. Title and Description fetch localized text on every read, using keys built from
 * the ID value. InitServerData passes initialisation on to each unlock condition and award action
 * and skips either list when it is null.
 */
using Assets.LanraRa.Utilities;


using Newtonsoft.Json;

using AllaVex.GameLogic.Quests;





using System.Collections.Generic;

using Newtonsoft.Json.Serialization;


namespace AllaVex.GameLogic.Achievements.impl
{
    public class Achievement
    {
        [JsonProperty("id")] 
        public Id<Achievement> AchievementID { get; set; }

        /// <summary>
        /// No text is cached. An ID value of 5 looks up "OBJECT_ACHIEVEMENT_5" and
        /// "OBJECT_ACHIEVEMENT_DSCR_5".
        /// </summary>
        public string Title { get {return Singleton<LocalizationMLS>.Instance.GetText(string.Format("OBJECT_ACHIEVEMENT_{0}", AchievementID.Value));} }
        public string Description { get {return Singleton<LocalizationMLS>.Instance.GetText(string.Format("OBJECT_ACHIEVEMENT_DSCR_{0}", AchievementID.Value));} }

        [JsonProperty("unlock_conditions")]
        public List<ICondition> AchiveConditions { get; set; }

        [JsonProperty("award_actions")]
        public List<IAwardAction> AwardActions { get; set; }

        public void InitServerData()
        {
            if (AchiveConditions != null)
            {
                foreach (var achivmentCondition in AchiveConditions)
                {
                    achivmentCondition.InitServerBalanceData();
                }
            }

            // A missing award_actions list is allowed and simply ends the setup.
            if(AwardActions == null)
                return;

            foreach (var awardAction in AwardActions)
            {
                awardAction.InitServerData();
            }
        }
    }
}
