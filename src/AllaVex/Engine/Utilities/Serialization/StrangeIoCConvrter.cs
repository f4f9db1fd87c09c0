using System;
using Newtonsoft.Json.Linq;

namespace AllaVex.Engine.Utilities.Serialization
{
	/// <summary>Reads a JSON object into the implementation that the game's context binds to <typeparamref name="T"/>.</summary>
	public class StrangeIoCConvrter<T> : JsonCreationConverter<T>
	{
		protected override T Create(Type objectType, JObject jObject)
		{
			return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<T>();
		}
	}
}
