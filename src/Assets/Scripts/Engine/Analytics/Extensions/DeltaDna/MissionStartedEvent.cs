/*
 * Builds the missionStarted event with three parameters: the tutorial flag, the mission name and
 * its string ID. Unlike the completed event, it carries no reward.
 */
namespace DeltaDNA.Extensions
{
    // Событие deltaDNA: начато задание (квест).
    public class MissionStartedEvent : GameEvent<MissionStartedEvent>
    {
        public MissionStartedEvent(bool isTutorial, string missionName, string missionID)
            : base("missionStarted")
        {
            AddParam("isTutorial", isTutorial);
            AddParam("missionName", missionName);
            AddParam("missionID", missionID);
        }
    }
}
