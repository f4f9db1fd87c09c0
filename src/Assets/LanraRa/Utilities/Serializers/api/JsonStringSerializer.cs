using System;
using Newtonsoft.Json;

namespace Assets.LanraRa.Utilities.Serializers
{
    /// <summary>
    /// Reads and writes the game's JSON (the server's answers, the saved data). Reading goes through the game's
    /// converters (SerializationConverters), which create the implementations of interfaces through the context's
    /// bindings; a caller may give its own settings instead.
    /// </summary>
    public class JsonStringSerializer : IStringSerializer
    {
        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public object Deserialize(string value, Type T)
        {
            return SerializationConverters.DeserializeObject(value, T);
        }

        public object Deserialize(string value, Type T, JsonSerializerSettings settings)
        {
            return JsonConvert.DeserializeObject(value, T, settings);
        }
    }
}
