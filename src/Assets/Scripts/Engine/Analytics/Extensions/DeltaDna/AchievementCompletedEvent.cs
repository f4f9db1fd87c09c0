/*
 * Builds the deltaDNA event named achievement. It adds the name, the string ID and the nested
 * reward as parameters, in that order.
 */
namespace DeltaDNA.Extensions
{
    // Событие deltaDNA: получено достижение, с наградой.
    public class AchievementCompletedEvent : GameEvent<AchievementCompletedEvent>
    {
        public AchievementCompletedEvent(string achievementName, string achievementID, Reward reward)
            : base("achievement")
        {
            AddParam("achievementName", achievementName);
            AddParam("achievementID", achievementID);
            AddParam("reward", reward);
        }
    }
}
