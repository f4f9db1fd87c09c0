/*
 * JSON models for downloaded localization. A language carries its name, version and entries, and
 * each entry is a typed key/value string pair read from "type", "key" and "val".
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using AllaVex.GameLogic.Localization.Models.api;

namespace AllaVex.GameLogic.Localization.Models.impl
{
	public class LanguageData : ILanguageData
	{
		[JsonProperty("lng")]
		public string LanguageName { get; set; }

		[JsonProperty("ver")]
		public int LanguageVersion { get; set; }

		[JsonProperty("objs")]
		public List<LanguageObject> LanguageObjects { get; set; }
	}

	public class LanguageObject : ILanguageObject
	{
		[JsonProperty("type")]
		public int Type { get; set; }

		[JsonProperty("key")]
		public string Key { get; set; }

		[JsonProperty("val")]
		public string Value { get; set; }
	}
}
