using System.IO;
using AllaVex.GameLogic.Utilities;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using UnityEngine;
using Xunit;

namespace AllaVex.Tests
{
	public class CoreTypesTests
	{
		[Fact]
		public void Vector2FComputesAndComparesByValueAndCellsTruncate()
		{
			var position = new Vector2F(2.5f, 3f) + new Vector2F(1f, -1f) * 2f;

			Assert.Equal(new Vector2F(4.5f, 1f), position);
			Assert.NotEqual(Vector2F.zero, position - Vector2F.one);
			Assert.Equal(4, position.intX);
		}

		[Fact]
		public void FlagsHelperSetsTestsAndClearsOneFlagOnly()
		{
			var attentions = AttentionsTypes.None;
			FlagsHelper.Set(ref attentions, AttentionsTypes.Road);
			FlagsHelper.Set(ref attentions, AttentionsTypes.Coin);
			FlagsHelper.Unset(ref attentions, AttentionsTypes.Road);

			Assert.True(FlagsHelper.IsSet(attentions, AttentionsTypes.Coin));
			Assert.False(FlagsHelper.IsSet(attentions, AttentionsTypes.Road));
		}

		[Fact]
		public void SingletonHasOneInstanceUntilItIsDestroyed()
		{
			PlayerLoopHost.Reset();
			var first = LocalizationMLS.Instance;
			Assert.Same(first, LocalizationMLS.Instance);

			UnityEngine.Object.DestroyImmediate(first.gameObject);

			Assert.NotSame(first, LocalizationMLS.Instance);
		}

		[Fact]
		public void LocalizationGivesTheLanguageFilesTextAndTheKeyWhereATextIsMissing()
		{
			PlayerLoopHost.Reset();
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
