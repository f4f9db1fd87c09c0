using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок отправил подарок другу (для аналитики).
    public class SignalOnGiftSentAction : Signal<GiftInfo>
    {
    }
}
