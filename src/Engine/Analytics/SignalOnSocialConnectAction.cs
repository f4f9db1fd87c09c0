using AllaVex.GameLogic.SocialCommunicator.api;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок вошёл в социальную сеть (для аналитики).
    public class SignalOnSocialConnectAction : Signal<AuthorizeResult>
    {
    }
}
