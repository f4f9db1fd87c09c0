namespace Assets.Scripts.Engine.Analytics.Model
{
    // Данные профиля игрока, полученные из социальной сети (для аналитики).
    public class UserProfileEventData
    {
        public string Name { get; set; }

        public Gender Gender { get; set; }

        public int BirthYear { get; set; }
    }
}
