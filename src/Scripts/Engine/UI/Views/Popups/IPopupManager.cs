namespace Assets.Scripts.Engine.UI.Views.Popups
{
    using System;
    using Scripts.Engine.UI.Views.Popups.Settings;

    /// <summary>
    /// Shows the popups of the game: the popup view named by the settings' <see cref="IPopupSettings.PopupType"/>,
    /// filled from the settings; when the player closes it the callback gets the player's answer.
    /// </summary>
    public interface IPopupManager
    {
        void Show(IPopupSettings settings, Action<PopupResult> callback = null);
    }
}
