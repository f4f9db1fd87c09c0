namespace Assets.Scripts.GameLogic.ServerCommunication.Models.SocketClient
{
    /// <summary> The socket connection to the game server (live events of the cities). </summary>
    public interface ISocketClient
    {
        void OpenConnection();

        void CloseConnection();
    }
}
