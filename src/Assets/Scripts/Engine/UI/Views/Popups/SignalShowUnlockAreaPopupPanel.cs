using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    /// <summary>Dispatched when the popup to unlock an area of the map opens (analytics count it).</summary>
    public class SignalShowUnlockAreaPopupPanel : Signal
    {
    }
}
