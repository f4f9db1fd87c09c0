using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок отправил друзьям просьбу о помощи (для аналитики).
    public class SignalOnRequestSendAction : Signal<RequestSendInfo>
    {
    }
}
