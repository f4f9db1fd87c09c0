namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    /// <summary>
    /// Значения AskFriendData.type, как их присылает сервер: 1 - друг просит помощи (продукт), 2 - подарок.
    /// </summary>
    public static class AskFriendTypes
    {
        public const int Ask = 1;
    }
}
