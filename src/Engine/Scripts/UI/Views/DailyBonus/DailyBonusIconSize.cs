namespace Assets.Scripts.Engine.UI.Views.DailyBonus
{
    /// <summary>
    /// How big the award icon of a daily bonus day is drawn: crystals are drawn smaller than the other awards.
    /// </summary>
    public enum DailyBonusIconSize
    {
        GeneralIcon,
        CrystallIcon
    }
}
