/*
 * Drives the game's services end to end against the shared game server fixture. Each test starts
 * the game and acts through UI clicks, toggle changes, service calls or application pause events,
 * advancing the player loop as it goes. It then checks the result in client objects, the audio
 * mixer's exposed levels, the scheduled local pushes and the server's stored state. All tests sit
 * in the "GameServer" xUnit collection, so they run one at a time.
 */
using AllaVex.Engine.UI.Views.SettingsPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.InGameNotifications;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Settings.GameSettings.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameServer;
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.LanraRa.Utilities;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>Services: push and in-game notifications, sound, localization, settings.</summary>
	[Collection("GameServer")]
	public class ServicesTests : GameTest
	{
		public ServicesTests(GameServerFixture server) : base(server)
		{
		}

		/// <summary>
		/// Casts to the concrete SoundManager because the tests read SoundsMixer and the mute flags
		/// through it; the cast throws if ISoundManager is bound to another type.
		/// </summary>
		private static SoundManager Sound => (SoundManager)Get<ISoundManager>();

		/// <summary>
		/// The bool that GetFloat returns is discarded, so a failed lookup of the channel name is
		/// not reported here.
		/// </summary>
		private static float Mixer(string channel)
		{
			Sound.SoundsMixer.GetFloat(channel, out var value);
			return value;
		}

		/// <summary>
		/// The null-conditional makes an object with no current clip count as not playing the city
		/// music.
		/// </summary>
		private static bool MusicPlays() =>
			UnityEngine.Object.FindObjectsOfType<SoundPlayObject>().Any(s => s.IsPlaying && s.CurrentClip?.name == "CityMusic");

		[Fact]
		public void TheCityMusicPlaysFromTheStartAndFollowsTheSettingsMusicToggle()
		{
			Assert.True(Start());
			// The music must already be running straight after the start, before any setting is
			// touched.
			Assert.True(MusicPlays());

			// the HUD's settings button, then the player switches the music toggle off
			Click(UIManager.GetPanel<HudView>().transform.Find("_settingsButton").GetComponent<Button>());
			// The true argument includes inactive children; Single throws unless the panel holds
			// exactly one music toggle.
			var music = UIManager.GetPanel<SettingsPanelView>().GetComponentsInChildren<SettingsToggleChange>(true)
				.Single(t => t.ToggleType == SettingsToggleType.Music);
			// Setting isOn raises the toggle's onValueChanged, which stands in for the player's
			// switch without a click.
			music.GetComponentInChildren<Toggle>(true).isOn = false;

			// One switch both clears the stored setting and drops MusicVol to -80, the level these
			// tests treat as muted.
			Assert.False(Get<IGameSettings>().IsMusicEnabled);
			Assert.Equal(-80f, Mixer("MusicVol"));
			PlayerLoopHost.Advance(11f); // the track plays out muted (ten blank seconds), no next one follows
			Assert.False(MusicPlays());

			music.GetComponentInChildren<Toggle>(true).isOn = true; // and on again: the music starts again
			Assert.True(MusicPlays());
		}

		[Fact]
		public void AProductionThatEndsLaterIsScheduledAsALocalPushWhenTheGameGoesToTheBackground()
		{
			Assert.True(Start());
			// The cast throws unless sector 3's object with map id 11 is a factory.
			var factory = (IFactoryObject)Get<IGameManager>().GetMap(new Id<IBusinessSector>(3)).MapObjects.Single(o => o.MapID.Value == 11);
			// Starts its first available good in the first unlocked slot; First throws if no slot
			// is unlocked.
			factory.StartProduceGood(factory.AvaliableProducingGoods[0], factory.CurrentProduceSlots.First(s => s.IsUnlocked).SlotId);
			PlayerLoopHost.Run(0.5f);
			var pushes = ((EditorPushNotificationsController)Get<IPushNotificationsController>()).Scheduled;
			// The title is matched as the raw template with its {0} placeholder; no push for the
			// production exists while the game is in front.
			Assert.DoesNotContain(pushes, p => p.AlertTitle == "Production {0} is ready!");

			// Going to the background is what schedules the production's push.
			PlayerLoopHost.SendApplicationPause(true);

			var push = Assert.Single(pushes, p => p.AlertTitle == "Production {0} is ready!");
			Assert.Contains("Iron Bar", push.AlertBody); // the bars of the metal-bars factory, in 60 s
			// The bounds allow for time already run: started at T and paused about half a second
			// later, a 60 s production fires about 59.5 s ahead.
			Assert.InRange((push.FireDate - DateTime.Now).TotalSeconds, 50, 61);

			PlayerLoopHost.SendApplicationPause(false); // back in the game: taken back from the system
			Assert.DoesNotContain(pushes, p => p.AlertTitle == "Production {0} is ready!");
		}

		[Fact]
		public void InGameNotificationsLoadFromTheServerWithTheirSoundAndAreRead()
		{
			// Keeps the last list the signal carried; the test ends by expecting it empty once the
			// read mail is gone.
			List<IInGameNotification> shown = null;
			Assert.True(Start());
			Get<SignalOnRecivedNewInGameNotifications>().AddListener(list => shown = list.ToList());
			var manager = Get<IInGameNotificationsManager>();
			Assert.True(PlayerLoopHost.RunUntil(() => manager.InGameNotifications.Count > 0, 5));
			var mail = Assert.Single(manager.InGameNotifications);
			Assert.Equal(1, mail.NotificationId.Value);
			Assert.Equal("Welcome, mayor", ((InGameNotification)mail).Title);
			Assert.False(mail.IsRead);
			// The arrival of the mail plays the "email" clip.
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<SoundPlayObject>(), s => s.IsPlaying && s.CurrentClip.name == "email");

			// Using the notification for the player's city marks it read, and the manager then
			// drops it from its list.
			manager.UseNotification(Get<IPlayerProfile>().UserCity.Id, mail.NotificationId);
			Assert.True(PlayerLoopHost.RunUntil(() => manager.InGameNotifications.Count == 0, 5));

			Assert.True(mail.IsRead);
			Assert.Empty(shown);
			// The read reaches the server: its first stored notification is marked read.
			Assert.True((bool)_server.State.Player("notifications")[0]["is_read"]);
		}

		[Fact]
		public void LocalizationTextsAreDownloadedAtTheStartForThePlayersLanguage()
		{
			// The file must be absent before the start, so the later check proves the start
			// downloaded and wrote it.
			Assert.False(File.Exists(LocalizationMLS.GetLanguageFilePath("en")));

			Assert.True(Start());

			Assert.True(File.Exists(LocalizationMLS.GetLanguageFilePath("en")));
			Assert.Equal(1, LocalizationMLS.Instance.GetVersion("en"));
			Assert.Equal("City Hall", LocalizationMLS.Instance.GetText("OBJECT_BUILDING_5"));
		}

		[Fact]
		public void TheSettingsMuteEffectsAndMusicAndAreKept()
		{
			Assert.True(Start());
			Assert.False(Sound.IsSfxMuted);
			Assert.Equal(0f, Mixer("SfxVol"));
			// Both levels are captured before the mute, so that unmuting can be checked against
			// them.
			var levels = (Mixer("SfxVol"), Mixer("MusicVol"));

			// the HUD's settings button, then the player presses the panel's effects and music toggles
			static void PressEffectsAndMusic()
			{
				Click(UIManager.GetPanel<HudView>().transform.Find("_settingsButton").GetComponent<Button>());
				// Each click flips its toggle, so calling this once mutes both channels and
				// calling it again unmutes them.
				foreach (var type in new[] { SettingsToggleType.Effects, SettingsToggleType.Music })
				{
					Click(UIManager.GetPanel<SettingsPanelView>().GetComponentsInChildren<SettingsToggleChange>(true)
						.Single(t => t.ToggleType == type).GetComponentInChildren<Toggle>(true));
				}
			}
			PressEffectsAndMusic();

			Assert.True(Sound.IsSfxMuted);
			Assert.True(Sound.IsMusicMuted);
			Assert.Equal(-80f, Mixer("SfxVol"));
			Assert.Equal(-80f, Mixer("MusicVol"));

			// the game starts again on the device: the settings are read back
			UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<AllaVexGameRoot>().gameObject);
			// Destroying the game root and starting again rebuilds the game from the stored
			// settings.
			Assert.True(Start());
			Assert.False(Get<IGameSettings>().IsEffectsEnabled);
			Assert.False(Get<IGameSettings>().IsMusicEnabled);
			// The untouched push setting stays on, showing that only the two pressed toggles
			// changed.
			Assert.True(Get<IGameSettings>().IsPushNotificationsEnabled);
			Assert.True(Sound.IsSfxMuted);
			Assert.True(Sound.IsMusicMuted);

			// both on again: the mixer's levels back where they were before the mute, the music heard
			PressEffectsAndMusic();
			// The tuple comparison requires both channels to be restored exactly.
			Assert.Equal(levels, (Mixer("SfxVol"), Mixer("MusicVol")));
			Assert.True(MusicPlays());
		}
	}
}
