/*
 * Name/value pair mapped from the JSON fields attribute_name and value. GetValue returns the value
 * of the first pair whose name equals the key by ordinal comparison, or an empty string if no pair
 * matches.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.Utilities
{
    public class SerializebleKeyValuePair
    {
        [JsonProperty("attribute_name")]
        public string KeyName;
        [JsonProperty("value")]
        public string KeyValue;
        
        public static string GetValue(List<SerializebleKeyValuePair> paramsArray, string key)
        {
            SerializebleKeyValuePair serializePair = paramsArray.Find((curr => curr.KeyName == key));

            return (serializePair == null) ? string.Empty : serializePair.KeyValue;
        }
    }
}
