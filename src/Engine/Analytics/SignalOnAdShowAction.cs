using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Начался показ рекламы (для аналитики).
    public class SignalOnAdShowAction : Signal<AdShowInfo>
    {
    }
}
