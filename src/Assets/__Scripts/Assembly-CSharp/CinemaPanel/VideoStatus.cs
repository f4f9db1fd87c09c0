namespace AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel
{
    /// <summary>
    /// The state of the rewarded video of a panel: none available, one available, the player watches it,
    /// the player has watched it (the reward may be claimed).
    /// </summary>
    public enum VideoStatus
    {
        NotEnabledVideo,
        VideoEnabled,
        VideoVatching,
        VideoVatched,

        /// <summary>The same as <see cref="NotEnabledVideo"/> (its name in other panels).</summary>
        VideoDisabled = NotEnabledVideo
    }
}
