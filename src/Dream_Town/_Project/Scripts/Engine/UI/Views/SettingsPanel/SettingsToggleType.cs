namespace AllaVex.Engine.UI.Views.SettingsPanel
{
    /// <summary>The game settings that the toggles of the settings panel switch.</summary>
    public enum SettingsToggleType
    {
        Music,
        Effects,
        Notifications
    }
}
