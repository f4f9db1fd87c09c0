namespace Assets.Scripts.Engine.UI.Views.Popups
{
    /// <summary>
    /// The player's answer to a popup, handed to the callback given to <see cref="IPopupManager.Show"/>.
    /// </summary>
    public enum PopupResult
    {
        /// <summary>The popup was closed without an answer (e.g. the player went on to another panel from it; also a
        /// popup hidden before it was shown).</summary>
        Hide,
        /// <summary>The player confirmed (the OK / confirm / buy button).</summary>
        Ok,
        /// <summary>The player declined or closed the popup.</summary>
        Cancel
    }
}
