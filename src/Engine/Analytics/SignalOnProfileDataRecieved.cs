using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок вошёл в социальную сеть, и получены данные его профиля (для аналитики).
    public class SignalOnProfileDataRecieved : Signal<UserProfileEventData>
    {
    }
}
