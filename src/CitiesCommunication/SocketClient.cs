/*
 * Sets up and drives a Socket.IO connection. The URL reuses the host part of the build settings'
 * server address with a ws scheme and a fixed port. A GameObject carries the SocketIOComponent,
 * and the open handler sends the player's access token in a checkPlayer event. InitSocketUrl must
 * run before CreateSocketGameObject, because the URL is copied into the component. Both must run
 * before OpenConnection or CloseConnection, or the component field is null.
 */
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using SocketIO;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.GameLogic.ServerCommunication.Models.SocketClient
{
    public class SocketClient : ISocketClient
    {
        [Inject]
        public IBuildSettings jBuildSettings { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }
        
        private string _socketUrl;
        private SocketIOComponent _socketIOComponent;
        
        [PostConstruct]
        public void PostConstruct()
        {
        }

        void ISocketClient.OpenConnection()
        {
            _socketIOComponent.Connect();
        }

        void ISocketClient.CloseConnection()
        {
            _socketIOComponent.Close();
        }

        private void InitSocketUrl()
        {
            string serverAddress = jBuildSettings.ServerAddress;
            // Keeps the text after the first '://' up to any second one. An address without '://'
            // splits into one piece, and indexing [1] throws IndexOutOfRangeException.
            string serverIp = serverAddress.Split(new string[] { "://" }, System.StringSplitOptions.None)[1];
            _socketUrl = $"ws://{serverIp}:{5400}/socket.io/?EIO=4&transport=websocket";
        }

        private void CreateSocketGameObject()
        {
            var socketObject = new GameObject("Socket.IO");
            // Deactivating the object before AddComponent makes Unity hold back the component's
            // Awake until SetActive(true), after autoConnect and url are assigned.
            socketObject.SetActive(false);
            _socketIOComponent = socketObject.AddComponent<SocketIOComponent>();

        
            _socketIOComponent.autoConnect = false;
            _socketIOComponent.url = _socketUrl;
            socketObject.SetActive(true);
        }

        private void OpenHandler(SocketIOEvent e)
        {
            Debug.LogError("OnOpenHandler" + e.name + " " + e.data);
         
        
            var data = new Dictionary<string, string>();
            // The token travels under the accessToken key, wrapped in the library's JSONObject for
            // Emit.
            data.Add("accessToken", jServerCommunicator.AccessToken);
        
            _socketIOComponent.Emit("checkPlayer", new JSONObject(data));
        }

        private void ErrorHandler(SocketIOEvent e)
        {
            Debug.LogError("OnErrorHandler" + e.name + " " + e.data);
        }

        private void CloseHandler(SocketIOEvent e)
        {
            Debug.LogError("OnCloseHandler" + e.name + " " + e.data);
        }
    }
}
