using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Extensions.NotificationsPanel
{
    /// <summary>Asks to open the panel of the in-game notifications (the HUD's messages button).</summary>
    public class SignalShowNotificationsPanel : Signal
    {
    }
}
