using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок ускорил стройку или улучшение постройки за премиум валюту (для аналитики).
    public class SignalOnSkipBuilding : Signal<SkipBuildingInfo>
    {
    }
}
