/*
 * Starts the game from its root object against the game server fixture and checks the start
 * sequence. The root's context dispatches the init signal once and takes the fixture's URL as the
 * server address. A full start fills the profile and the first map from the server's stored JSON,
 * and a failed request shows the error popup, whose button reloads the game. Parallel runs are
 * turned off for the whole assembly, since every test drives the same static player loop and the
 * same scene.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameServer;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Popups;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AllaVex.Tests
{
	/// <summary>
	/// Every class in the GameServer collection shares one fixture instance and runs after the
	/// others, never beside them.
	/// </summary>
	[Collection("GameServer")]
	public class StartTests : GameTest
	{
		public StartTests(GameServerFixture server) : base(server)
		{
		}

		[Fact]
		public void TheRootMakesTheContextThatBindsAndLaunchesTheStartSequence()
		{
			new GameObject("AllaVexGameRoot").AddComponent<AllaVexGameRoot>();
			var dispatched = 0;
			// The listener is added before the frame advances; added afterwards, it would miss the
			// dispatch made during that frame.
			Get<StartInitApplicationSignal>().AddListener(() => dispatched++);

			// One 0.02 s frame is enough for the root to build its context and dispatch the signal
			// exactly once.
			PlayerLoopHost.Frame(0.02f);

			Assert.Equal(1, dispatched);
			Assert.Equal(GameServerFixture.Url, Get<IBuildSettings>().ServerAddress);
		}

		[Fact]
		public void TheStartSequenceLoadsTheProfileAndTheCityFromTheServer()
		{
			// The assertions below compare the client's models with the server's stored JSON,
			// reading its numbers through GameState.Int.
			Assert.True(Start(), "FinishApplicationInitSignal within 60 s");

			var profile = Get<IPlayerProfile>();
			var stored = _server.State.Profile;
			Assert.True(Get<IServerCommunicator>().IsAuthorized);
			Assert.Equal(GameState.Int(stored["id"]), profile.Id.Value);
			Assert.Equal(GameState.Int(stored["nano_coins"]), profile.PlayerResources.SoftCurrency);
			Assert.Equal(GameState.Int(stored["premium_coins"]), profile.PlayerResources.HardCurrency);
			Assert.Equal((string)stored["city"]["name"], profile.UserCity.CityName);

			var town = Get<IGameManager>().GetMap(new Id<IBusinessSector>(1));
			Assert.NotNull(town);
			// Both sides are sorted, so the comparison ignores the order in which the server and
			// the map list their buildings.
			var storedIds = _server.State.Map(1)["map_buildings"].AsArray().Select(b => GameState.Int(b["building_map_id"])).OrderBy(i => i);
			Assert.Equal(storedIds, town.MapObjects.Select(o => o.MapID.Value).OrderBy(i => i));
			Assert.NotNull(Get<IGameManager>().GlobalCityMap.TradingMarketBuilding);
		}

		[Fact]
		public void AFailedRequestShowsTheErrorPopupOfTheServerCommunicator()
		{
			Assert.True(Start());
			var profile = Get<IPlayerProfile>();
			// The concrete manager is needed for its Get<PopupView>. With `as`, a different
			// implementation gives null here.
			var popup = AllaVexGameContext.InjectionBinder.GetInstance<IPopupManager>() as PopupsManager;

			// the player has no farm map: the stand-in answers 404
			Get<IServerCommunicator>().LoadBusinessSectroMap(profile.UserCity.Id, profile.Id, new Id<IBusinessSector>(5), (city, map, user, sector) => { });
			Assert.True(PlayerLoopHost.RunUntil(() => popup.Get<PopupView>().Visible, 10));

			var texts = popup.Get<PopupView>().GetComponentsInChildren<TextMeshProUGUI>(true).Select(t => t.text).ToList();
			Assert.Contains(texts, t => t != null && t.Contains("404"));
			// Starts is read before the click, so the wait below counts only a start that follows
			// the popup's close.
			var starts = Starts;
			Click(popup.Get<PopupView>().transform.Find("OkButton").GetComponent<UnityEngine.UI.Button>()); // the popup's one button closes it
			Assert.False(popup.Get<PopupView>().Visible);
			Assert.True(PlayerLoopHost.RunUntil(() => Starts > starts, 60), "the game reloaded and started again");
			Assert.Single(UnityEngine.Object.FindObjectsOfType<AllaVexGameRoot>()); // the old scene gone
		}
	}
}
