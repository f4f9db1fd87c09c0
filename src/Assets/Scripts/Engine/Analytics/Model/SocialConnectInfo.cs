/*
 * Builds a social login record from an AuthorizeResult in its constructor. The platform name is
 * always set. The other fields are filled only when an authorized user is present, and gender and
 * birth year only when that user is a BaseUserProfile.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    using AllaVex.GameLogic.SocialCommunicator.api;
    using AllaVex.GameLogic.SocialCommunicator.impl;

    // Данные для аналитики: игрок вошёл в социальную сеть (какая сеть, id игрока в ней, сколько друзей,
    // пол и год рождения, если сеть их дала).
    public class SocialConnectInfo
    {
        public SocialConnectInfo(AuthorizeResult authorizeResult)
        {
            // With no communicator, the platform becomes an empty string rather than null.
            SocialPlatform = authorizeResult.SocialNetworkCommunicator != null
                ? authorizeResult.SocialNetworkCommunicator.SocialNetworkName
                : string.Empty;

            var user = authorizeResult.AuthorizedUser;
            if (user == null)
            {
                // Without a user, SocId and Gender stay null and SocialFriends and BirthYear stay
                // 0.
                return;
            }

            SocId = user.id;
            // A null friends array counts as zero friends.
            SocialFriends = user.friends == null ? 0 : user.friends.Length;

            var profile = user as BaseUserProfile;
            if (profile != null)
            {
                Gender = profile.Gender;
                BirthYear = profile.BirthYear;
            }
        }

        public string SocialPlatform { get; private set; }

        public string SocId { get; private set; }

        public int SocialFriends { get; private set; }

        public string Gender { get; private set; }

        public int BirthYear { get; private set; }
    }
}
