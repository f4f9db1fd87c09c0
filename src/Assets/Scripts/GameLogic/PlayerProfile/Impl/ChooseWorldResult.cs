namespace AllaVex.GameLogic.PlayerProfile.Impl
{
    /// <summary>
    /// The player's answer when a social account is bound and a city exists on both sides (SelectWorldView,
    /// CreateWorldView): keep the current city, take the other (the account's) one, or start a new city.
    /// </summary>
    public enum ChooseWorldResult
    {
        Current,
        Another,
        CreateNew
    }
}
