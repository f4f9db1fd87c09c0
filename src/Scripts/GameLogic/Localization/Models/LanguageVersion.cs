/*
 * JSON model pairing a language code with its server version number.
 */
using Newtonsoft.Json;

namespace AllaVex.GameLogic.Localization.Models
{
	public class LanguageVersion
	{
		[JsonProperty("lang")]
		public string Language { get; set; }

		[JsonProperty("ver")]
		public int Version { get; set; }
	}
}
