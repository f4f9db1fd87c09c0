/*
 * Records one friend invite for analytics, and the constructor stores its arguments as given.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    using System.Collections.Generic;

    // Данные для аналитики: игрок пригласил друзей (через какую сеть, кого, метка приглашения).
    public class InviteInfo
    {
        public InviteInfo(string inviteType, List<string> recipientIds, string uniqueTracking)
        {
            InviteType = inviteType;
            // A null recipient list becomes an empty one, so readers can iterate RecipientIds
            // without a null check.
            RecipientIds = recipientIds ?? new List<string>();
            UniqueTracking = uniqueTracking;
        }

        public string InviteType { get; private set; }

        public List<string> RecipientIds { get; private set; }

        public string UniqueTracking { get; private set; }
    }
}
