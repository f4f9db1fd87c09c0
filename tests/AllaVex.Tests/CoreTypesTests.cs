/*
 * Writes an English language file holding one entry, initializes the localization singleton from
 * it, and checks that the entry comes back with its markup, without it when asked, and that an
 * unknown key returns itself.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace AllaVex.Tests
{
	public class CoreTypesTests
	{
		[Fact]
		public void LocalizationGivesTheLanguageFilesTextAndTheKeyWhereATextIsMissing()
		{
			PlayerLoopHost.Reset();
			// File.WriteAllText does not create missing folders, so the language file's directory
			// is made first.
			Directory.CreateDirectory(Path.GetDirectoryName(LocalizationMLS.GetLanguageFilePath("en")));
			File.WriteAllText(LocalizationMLS.GetLanguageFilePath("en"),
				"{\"lng\":\"en\",\"ver\":2,\"objs\":[{\"type\":0,\"key\":\"hello\",\"val\":\"<b>Hello</b>\"}]}");

			LocalizationMLS.Instance.Init();

			Assert.Equal("<b>Hello</b>", LocalizationMLS.Instance.GetText("hello"));
			Assert.Equal("Hello", LocalizationMLS.Instance.GetText("hello", false));
			Assert.Equal("missing_key", LocalizationMLS.Instance.GetText("missing_key"));
		}
	}
}
