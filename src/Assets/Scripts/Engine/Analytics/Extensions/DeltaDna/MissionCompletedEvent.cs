/*
 * Builds the missionCompleted event with four parameters: the tutorial flag, the mission's name,
 * its string ID, and the reward nested as a parameter object.
 */
namespace DeltaDNA.Extensions
{
    // Событие deltaDNA: задание (квест) выполнено, с наградой.
    public class MissionCompletedEvent : GameEvent<MissionCompletedEvent>
    {
        public MissionCompletedEvent(bool isTutorial, string missionName, string missionID, Reward reward)
            : base("missionCompleted")
        {
            AddParam("isTutorial", isTutorial);
            AddParam("missionName", missionName);
            AddParam("missionID", missionID);
            AddParam("reward", reward);
        }
    }
}
