using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок забрал подарок от друга (для аналитики).
    public class SignalOnGiftReceivedAction : Signal<GiftInfo>
    {
    }
}
