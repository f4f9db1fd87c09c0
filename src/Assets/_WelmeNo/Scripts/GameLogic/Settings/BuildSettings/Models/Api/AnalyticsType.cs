namespace AllaVex.GameLogic.Settings.BuildSettings.Models.Api
{
    /// <summary>
    /// Which analytics services receive the game's events (IBuildSettings.AnalyticsType); also the injection name
    /// of a service's IAnalytics.
    /// </summary>
    public enum AnalyticsType
    {
        All,
        DeltaDna
    }
}
