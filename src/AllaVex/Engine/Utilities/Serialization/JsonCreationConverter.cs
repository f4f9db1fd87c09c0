using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AllaVex.Engine.Utilities.Serialization
{
	/// <summary>
	/// Reads a JSON object into an instance that <see cref="Create"/> makes (e.g. the implementation bound to an interface),
	/// filling its members from the JSON. Writing is left to the serializer. It reads <typeparamref name="T"/> and every type
	/// that is a <typeparamref name="T"/>: the callers deserialize into a model's own type (data.GetType()) and get the
	/// bound instance (the balance data's singleton) filled.
	/// </summary>
	public abstract class JsonCreationConverter<T> : JsonConverter
	{
		protected abstract T Create(Type objectType, JObject jObject);

		public override bool CanConvert(Type objectType)
		{
			return typeof(T).IsAssignableFrom(objectType);
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;

			JObject jObject = JObject.Load(reader);
			T target = Create(objectType, jObject);
			if (target != null)
				serializer.Populate(jObject.CreateReader(), target);
			return target;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException("JsonCreationConverter only reads");
		}
	}
}
