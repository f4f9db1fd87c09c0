namespace DeltaDNA.Extensions
{
    // Событие deltaDNA: игрок получил новый уровень (уровень, опыт и награда за уровень).
    public class LevelUpEvent : GameEvent<LevelUpEvent>
    {
        public LevelUpEvent(string levelUpName, int userLevel, int userXP, Reward reward)
            : base("levelUp")
        {
            AddParam("levelUpName", levelUpName);
            AddParam("userLevel", userLevel);
            AddParam("userXP", userXP);
            AddParam("reward", reward);
        }
    }
}
