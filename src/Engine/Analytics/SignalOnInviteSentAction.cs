using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок отправил приглашения друзьям (для аналитики).
    public class SignalOnInviteSentAction : Signal<InviteInfo>
    {
    }
}
