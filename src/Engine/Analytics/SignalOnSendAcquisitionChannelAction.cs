using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Пришли данные атрибуции установки от AppsFlyer (для аналитики).
    public class SignalOnSendAcquisitionChannelAction : Signal<ConversionData>
    {
    }
}
