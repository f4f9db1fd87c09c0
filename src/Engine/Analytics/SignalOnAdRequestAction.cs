using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Рекламная сеть ответила на запрос рекламы (для аналитики).
    public class SignalOnAdRequestAction : Signal<AdRequestInfo>
    {
    }
}
