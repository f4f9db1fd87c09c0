namespace AllaVex.GameLogic.SocialCommunicator.api
{
    /// <summary>
    /// Имена привязок ISocialNetworkCommunicator: Primary - сеть платформы (Game Center / Google Play),
    /// Secondary - Facebook.
    /// </summary>
    public enum SocialNetworkCommunicatorTypes
    {
        Primary,
        Secondary
    }
}
