using System;
using UnityEngine.SocialPlatforms;

namespace AllaVex.GameLogic.SocialCommunicator.api
{
    /// <summary>
    /// Связь с социальной сетью: авторизация игрока, его профиль и токен, друзья и приглашения.
    /// </summary>
    public interface ISocialNetworkCommunicator
    {
        ILocalUser ActiveProfile { get; }

        bool IsUserAuthorized { get; }

        /// <summary>
        /// Имя сети, как его понимает сервер (например "facebook")
        /// </summary>
        string SocialNetworkName { get; }

        SocialNetworkName SocialNetworkType { get; }

        string SocialToken { get; }

        void Authorize(Action<AuthorizeResult> callback = null);

        void Logout(Action<bool, ISocialNetworkCommunicator> callback = null);

        void LoadUserFriends(Action<bool, IUserProfile[], ISocialNetworkCommunicator> callback = null);

        void InviteFriends(string inivteMessage, Action<bool, ISocialNetworkCommunicator> callback = null);
    }
}
