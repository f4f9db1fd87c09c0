using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Extensions.AchievementPanel
{
    /// <summary>Asks to open the panel of the achievements (the HUD's achievements button).</summary>
    public class ShowAchievementsPanelSignal : Signal
    {
    }
}
