using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel
{
    /// <summary>Asks to open the panel of the nano gems (what they are and the gift cards they buy).</summary>
    public class SignalShowGemsInfoPanel : Signal
    {
    }
}
