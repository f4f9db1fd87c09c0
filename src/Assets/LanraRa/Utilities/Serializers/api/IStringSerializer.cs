/*
 * Converts objects to strings and back; Deserialize takes the target Type and optionally Json.NET
 * JsonSerializerSettings.
 */
using System;
using Newtonsoft.Json;

namespace Assets.LanraRa.Utilities.Serializers
{
    public interface IStringSerializer
    {
        // Serialize.
        string Serialize(object value);

        // Deserialize.
        object Deserialize(string value, Type T);
        object Deserialize(string value, Type T, JsonSerializerSettings settings);
    }
}
