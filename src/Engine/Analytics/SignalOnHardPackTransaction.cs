using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок попытался купить пакет премиум-валюты за реальные деньги: пакет и итог покупки.
    public class SignalOnHardPackTransaction : Signal<IBillingsItem, bool>
    {
    }
}
