using AllaVex.GameLogic.SoftCurrencyStore;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок купил пакет монет за премиум валюту (для аналитики).
    public class SignalOnBuySoftCurrencyBundle : Signal<ISoftCurrencyBundle>
    {
    }
}
