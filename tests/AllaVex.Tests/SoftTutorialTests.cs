using System.Collections.Generic;
using System.Text.Json.Nodes;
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
using Assets.Scripts.Engine.UI.Views.UpgradePanel;
using UnityEngine;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The soft tutorials of a release build (AllowSkipTutorial false), launched as the game launches them and led
	/// by the player's taps to their completion, reported to the server once.</summary>
	[Collection("GameServer")]
	public class SoftTutorialTests : GameTest
	{
		private readonly List<SoftTutorialType> _completed = new List<SoftTutorialType>();

		public SoftTutorialTests(GameServerFixture server) : base(server)
		{
		}

		private static ITutorialViewSharedControls Controls => Get<ITutorialViewSharedControls>();

		private static MapObjectView View(int sector, int mapId) =>
			Get<IGameManager>().GetMapView(new Id<IBusinessSector>(sector)).GetMapObjectById(new Id<IMapObject>(mapId));

		private JsonNode Reported(SoftTutorialType type) => _server.State.Profile["soft_tutorial"]?[((int)type).ToString()];

		/// <summary>A release build's start (the daily bonus taken today): its soft tutorials launch once the clouds lift.</summary>
		private bool StartReleaseBuild()
		{
			DailyBonusTakenToday();
			return Start(() =>
			{
				Get<IBuildSettings>().AllowSkipTutorial = false;
				Get<SignalSoftTutorialCompleted>().AddListener(_completed.Add);
			});
		}

		/// <summary>The replic shown (its camera come to rest), the player's tap on it.</summary>
		private static void TapTheReplic()
		{
			Assert.True(PlayerLoopHost.RunUntil(() => Controls.ReplicsController.Visible && Controls.FullBlockerGUI.Visible, 10));
			PlayerLoopHost.Advance(2f);
			Controls.FullBlockerGUI.BlockerButton.onClick.Invoke();
			PlayerLoopHost.Advance(0.5f);
		}

		[Fact]
		public void TheElectricityTutorialLeadsFromTheDwellingWithoutPowerToThePowerStationAndTheOrderDeskAndEndsOnce()
		{
			// the power station (10) lights ten finished dwellings: the town's first dwelling (level 0) has no power
			var town = _server.State.Map(1)["map_buildings"].AsArray();
			for (var i = 0; i < 10; i++)
			{
				var lit = _server.State.FindMapObject(3).DeepClone();
				lit["building_map_id"] = 80 + i;
				lit["building_level"] = 1;
				lit["building_position"] = new JsonObject { ["x"] = 12 + i % 7 * 4, ["y"] = i < 7 ? 0 : 34 };
				town.Add(lit);
			}
			Assert.True(StartReleaseBuild());

			// launched once the clouds lift: the replic over the dwelling, then its bubble (the power station's upgrade: batteries)
			TapTheReplic();
			View(1, 3).GetAttentionButton().onClick.Invoke();
			var upgrade = UIManager.GetPanel<UpgradePanelView>();
			Assert.True(upgrade.Visible);
			Assert.False(upgrade.IsProducsEnough);
			TapTheReplic();
			TapTheReplic();
			Assert.False(upgrade.Visible);

			// the industry's order desk tapped (where the camera has gone): its panel, the last replic
			PlayerLoopHost.Advance(2f);
			Tap(View(3, 60));
			PlayerLoopHost.Advance(0.5f);
			Assert.True(UIManager.GetPanel<OrderDeskPanelView>().Visible);
			Assert.Empty(_completed);
			TapTheReplic();

			Assert.True(PlayerLoopHost.RunUntil(() => Reported(SoftTutorialType.Electricity) != null, 10));
			Assert.Equal(1, GameState.Int(Reported(SoftTutorialType.Electricity)));
			Assert.Equal(new[] { SoftTutorialType.Electricity }, _completed);
			// the next one (the iron for the battery's order) leads on; the electricity's is not launched again
			Assert.True(Get<ISoftTutorial>().IsSomeTutorialNowWorking);
			Assert.False(Get<IPlayerProfile>().IsAllowToLaunchSoftTutorial(SoftTutorialType.Electricity));
			Get<SignalLaunchSoftTutorial>().Dispatch(SoftTutorialType.Electricity, false);
			PlayerLoopHost.Advance(1f);
			Assert.Single(_completed);
		}
	}
}
