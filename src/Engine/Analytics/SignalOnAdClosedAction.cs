using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Реклама закрыта (для аналитики).
    public class SignalOnAdClosedAction : Signal<AdClosedInfo>
    {
    }
}
