using Assets.Scripts.Engine.Analytics.Model.api;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок купил пакет за реальные деньги (для аналитики).
    public class SignalOnMonetizationEvent : Signal<IApBillingEventData>
    {
    }
}
