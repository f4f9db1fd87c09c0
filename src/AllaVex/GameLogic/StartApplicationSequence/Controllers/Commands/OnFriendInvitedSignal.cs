using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
    /// <summary>
    /// Игрок пригласил друзей из социальной сети (приглашение отправлено).
    /// </summary>
    public class OnFriendInvitedSignal : Signal
    {
    }
}
