// Stand-in for the Socket.IO for Unity asset, namespace SocketIO and its global JSONObject (not served by any
// registry): only what src/ calls. SocketIOComponent never connects anywhere: Connect and Close do nothing,
// Emit drops the message (it is kept in Emitted for tests), no event is ever raised.
// JSONObject wraps a JSON object built with Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SocketIO
{
    public class SocketIOComponent : MonoBehaviour
    {
        public string url = "ws://127.0.0.1:4567/socket.io/?EIO=4&transport=websocket";
        public bool autoConnect = true;

        /// <summary>Stand-in only: the events Emit was given (name, data), for tests.</summary>
        public readonly List<SocketIOEvent> Emitted = new List<SocketIOEvent>();

        /// <summary>Opens no socket.</summary>
        public void Connect() { }

        public void Close() { }

        public void Emit(string ev, JSONObject data) => Emitted.Add(new SocketIOEvent(ev, data));
    }

    public class SocketIOEvent
    {
        public SocketIOEvent(string name, JSONObject data = null)
        {
            this.name = name;
            this.data = data;
        }

        public string name { get; set; }
        public JSONObject data { get; set; }

        public override string ToString() => string.Format("[SocketIOEvent: name={0}, data={1}]", name, data);
    }
}

/// <summary>A JSON object (the asset's JSONObject), here a wrapper of a Newtonsoft JObject.</summary>
public class JSONObject
{
    private readonly JObject _object;

    public JSONObject(Dictionary<string, string> dic)
    {
        _object = new JObject();
        if (dic != null)
            foreach (var pair in dic)
                _object[pair.Key] = pair.Value;
    }

    public override string ToString() => _object.ToString(Newtonsoft.Json.Formatting.None);
}
