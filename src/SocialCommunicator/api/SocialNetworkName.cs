namespace AllaVex.GameLogic.SocialCommunicator.api
{
    /// <summary>
    /// Социальная сеть (на сервер уходит как "fb_id", "google_id", "twitter_id", "game_center_id").
    /// </summary>
    public enum SocialNetworkName
    {
        Facebook,
        GooglePlay,
        Twitter,
        GameCenter
    }
}
