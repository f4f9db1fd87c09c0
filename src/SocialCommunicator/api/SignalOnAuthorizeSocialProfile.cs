/*
 * Defines a StrangeIoC signal that passes one AuthorizeResult to its listeners. The result bundles
 * whether authorization succeeded with the local user and a social network communicator.
 */
using UnityEngine.SocialPlatforms;

namespace AllaVex.GameLogic.SocialCommunicator.api
{
    public class SignalOnAuthorizeSocialProfile : strange.extensions.signal.impl.Signal<AuthorizeResult>
    {
        public SignalOnAuthorizeSocialProfile()
        {
        }
    }


    /// <summary>
    /// Being a struct, a default value has IsAuthorized false and both references null.
    /// </summary>
    public struct AuthorizeResult
    {
        public bool IsAuthorized;

        public ILocalUser AuthorizedUser;

        public ISocialNetworkCommunicator SocialNetworkCommunicator;

        public AuthorizeResult(bool result, ILocalUser authorizedUser, ISocialNetworkCommunicator social)
        {
            IsAuthorized = result;
            AuthorizedUser = authorizedUser;
            SocialNetworkCommunicator = social;
        }
    }
}
