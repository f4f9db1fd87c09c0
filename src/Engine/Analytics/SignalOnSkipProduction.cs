using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок ускорил производство за премиум валюту (для аналитики).
    public class SignalOnSkipProduction : Signal<SkipProductionInfo>
    {
    }
}
