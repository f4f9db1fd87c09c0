using System.Text.Json.Nodes;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using AllaVex.Engine.UI.Views.Casino;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using AllaVex.GameServer;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup;
using Assets.Scripts.Engine.UI.Views.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The town's soft tutorials of a release build (AllowSkipTutorial false), launched as the game launches them and
	/// led by the player's taps to their completion, reported to the server once.</summary>
	[Collection("GameServer")]
	public class CitySoftTutorialTests : GameTest
	{
		public CitySoftTutorialTests(GameServerFixture server) : base(server)
		{
		}

		private static MapObjectView View(int sector, int mapId) =>
			Get<IGameManager>().GetMapView(new Id<IBusinessSector>(sector)).GetMapObjectById(new Id<IMapObject>(mapId));

		private JsonNode Reported(SoftTutorialType type) => _server.State.Profile["soft_tutorial"]?[((int)type).ToString()];

		private bool StartReleaseBuild()
		{
			DailyBonusTakenToday();
			return Start(() =>
			{
				Get<IBuildSettings>().AllowSkipTutorial = false;
			});
		}

		[Fact]
		public void TheCasinoTutorialLeadsFromItsGoalToTheCasinosFreeSpinAndTheNanoGemsAndEndsOnce()
		{
			// a player of level 2 with the casino's goal; the wheel's first award: nano gems (the tutorial's free spin shows them)
			_server.State.Profile["level"] = 2;
			_server.State.Player("casino")["awards"].AsArray().Insert(0, new JsonObject { ["type"] = 2, ["count"] = 5, ["product_id"] = -1 });
			_server.State.Player("quests")["available"].AsArray().Add(new JsonObject { ["quest_id"] = 10, ["status"] = 3, ["conditions_current_achieve"] = new JsonArray() });
			Assert.True(StartReleaseBuild());

			// launched once the clouds lift: the quests building tapped, the casino's goal, a replic
			Assert.True(PlayerLoopHost.RunUntil(() => Get<ISoftTutorial>().IsSomeTutorialNowWorking, 10));
			PlayerLoopHost.Advance(2f);
			Tap(View(1, 70));
			PlayerLoopHost.Advance(1.5f);
			Assert.True(UIManager.GetPanel<QuestsBuildingPanelView>().Visible);
			SoftTutorialTests.TapTheReplic();
			Assert.False(UIManager.GetPanel<QuestsBuildingPanelView>().Visible);

			// the casino tapped: its free spin, its award claimed: the nano gems' popup
			PlayerLoopHost.Advance(2f);
			Tap(Get<IGameManager>().GlobalCityMapView.CasinoBuildingView);
			PlayerLoopHost.Advance(2.5f);
			var casino = UIManager.GetPanel<CasinoPanelView>();
			Assert.True(casino.Visible);
			casino.FreeSpinButton.onClick.Invoke();
			var reward = UIManager.GetPanel<CasinoRewardPopupView>();
			Assert.True(PlayerLoopHost.RunUntil(() => reward.Visible, 15));
			PlayerLoopHost.Advance(2f);
			reward.ClaimButton.onClick.Invoke();
			var gems = UIManager.GetPanel<NanoGemsPopupView>();
			var shown = false;
			Assert.True(PlayerLoopHost.RunUntil(() => (shown |= gems.Visible) && !gems.Visible && !casino.Visible, 15));
			Assert.Equal(5, Get<IPlayerProfile>().PlayerResources.NanoGems);

			// the HUD's nano gems (shown now): their panel, the last replic
			var hud = UIManager.GetPanel<HudView>();
			Assert.True(PlayerLoopHost.RunUntil(() => hud.GameObjectNanoGems.activeSelf, 5));
			hud.GameObjectNanoGems.GetComponent<Button>().onClick.Invoke();
			Assert.True(UIManager.GetPanel<NanoGemsPanelView>().Visible);
			SoftTutorialTests.TapTheReplic();

			Assert.True(PlayerLoopHost.RunUntil(() => Reported(SoftTutorialType.Casino) != null, 10));
			Assert.Equal(1, GameState.Int(Reported(SoftTutorialType.Casino)));
			Assert.Equal(5, GameState.Int(_server.State.Profile["nano_gems"]));
			Assert.False(Get<ISoftTutorial>().IsSomeTutorialNowWorking);
			Assert.False(Get<IPlayerProfile>().IsAllowToLaunchSoftTutorial(SoftTutorialType.Casino));
		}
	}
}
