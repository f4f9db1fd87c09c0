namespace Assets.Scripts.Engine.Analytics.Model
{
    // Пол игрока из профиля социальной сети (для аналитики).
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
