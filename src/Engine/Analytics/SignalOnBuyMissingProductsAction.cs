using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок докупил недостающие продукты за премиум валюту (для аналитики).
    public class SignalOnBuyMissingProductsAction : Signal<MissingProductsInfo>
    {
    }
}
