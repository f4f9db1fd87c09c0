/*
 * Carries an achievement's name, numeric ID and award list for analytics. The constructor sets all
 * three, and their private setters keep them fixed afterwards.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    using System.Collections.Generic;
    using AllaVex.GameLogic.Quests;

    // Данные для аналитики: игрок получил награду за достижение.
    public class AchievementInfo
    {
        public AchievementInfo(string achievementName, int achievementID, List<IAwardAction> achievementRewards)
        {
            AchievementName = achievementName;
            AchievementID = achievementID;
            // A null list becomes an empty one, so readers can iterate without a null check. A
            // non-null list is stored as the same reference.
            AchievementRewards = achievementRewards ?? new List<IAwardAction>();
        }

        public string AchievementName { get; private set; }

        public int AchievementID { get; private set; }

        public List<IAwardAction> AchievementRewards { get; private set; }
    }
}
