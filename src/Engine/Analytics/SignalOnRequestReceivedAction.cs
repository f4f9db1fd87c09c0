using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок получил просьбу друга о помощи (для аналитики).
    public class SignalOnRequestReceivedAction : Signal<RequestReceivedInfo>
    {
    }
}
