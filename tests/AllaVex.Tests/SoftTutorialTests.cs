using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using AllaVex.Engine.UI.Extensions.BuildingsShopPanel;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.MinePanel;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using AllaVex.GameServer;
using AllaVex.Engine.UI.Views.Casino;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.UpgradePanel;
using UnityEngine;
using UnityEngine.UI;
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

		/// <summary>
		/// The key is the tutorial type's number as text. The `?.` makes this null while the
		/// profile has no `soft_tutorial` object, so callers can poll it until the report arrives.
		/// </summary>
		private JsonNode Reported(SoftTutorialType type) => _server.State.Profile["soft_tutorial"]?[((int)type).ToString()];

		/// <summary>A release build's start (the daily bonus taken today): its soft tutorials launch once the clouds lift.</summary>
		private bool StartReleaseBuild()
		{
			// Otherwise the daily bonus panel would take the map's input.
			DailyBonusTakenToday();
			return Start(() =>
			{
				// Must be false for the tutorials to run as in a release build. It is set in
				// Start's callback, together with the listener, so the launch at start is not
				// missed.
				Get<IBuildSettings>().AllowSkipTutorial = false;
				// A new test instance is made per test, so this list starts empty and records the
				// order in which tutorials complete.
				Get<SignalSoftTutorialCompleted>().AddListener(_completed.Add);
			});
		}

		/// <summary>The replic shown (its camera come to rest), the player's tap on it.</summary>
		private static void TapTheReplic()
		{
			// The replic and the full blocker must both be up before the tap. The blocker's button
			// is what takes it.
			Assert.True(PlayerLoopHost.RunUntil(() => Controls.ReplicsController.Visible && Controls.FullBlockerGUI.Visible, 10));
			// The camera comes to rest before the tap.
			PlayerLoopHost.Advance(2f);
			Click(Controls.FullBlockerGUI.BlockerButton);
			PlayerLoopHost.Advance(0.5f);
		}

		[Fact]
		public void TheElectricityTutorialLeadsFromTheDwellingWithoutPowerToThePowerStationAndTheOrderDeskThenTheIronsTwoToTheBatterysOrderEachEndsOnce()
		{
			// the power station (10) lights ten finished dwellings: the town's first dwelling (level 0) has no power
			var town = _server.State.Map(1)["map_buildings"].AsArray();
			for (var i = 0; i < 10; i++)
			{
				var lit = _server.State.FindMapObject(3).DeepClone();
				lit["building_map_id"] = 80 + i;
				lit["building_level"] = 1;
				// Ten dwellings at map ids 80 to 89. Rows of seven: x runs 12, 16, ... 36 at y 0,
				// then 12, 16, 20 at y 34.
				lit["building_position"] = new JsonObject { ["x"] = 12 + i % 7 * 4, ["y"] = i < 7 ? 0 : 34 };
				town.Add(lit);
			}
			Assert.True(StartReleaseBuild());

			// launched once the clouds lift: the replic over the dwelling, then its bubble (the power station's upgrade: batteries)
			TapTheReplic();
			Click(View(1, 3).GetAttentionButton());
			var upgrade = UIManager.GetPanel<UpgradePanelView>();
			Assert.True(upgrade.Visible);
			// The player lacks the batteries for the upgrade. This is why the tutorial goes on to
			// the order desk.
			Assert.False(upgrade.IsProducsEnough);
			TapTheReplic();
			// Two more replics close the upgrade panel.
			TapTheReplic();
			Assert.False(upgrade.Visible);

			// the industry's order desk tapped (where the camera has gone): its panel, the last replic
			PlayerLoopHost.Advance(2f);
			Tap(View(3, 60));
			PlayerLoopHost.Advance(0.5f);
			Assert.True(UIManager.GetPanel<OrderDeskPanelView>().Visible);
			// Nothing completes before the last replic.
			Assert.Empty(_completed);
			TapTheReplic();

			Assert.True(PlayerLoopHost.RunUntil(() => Reported(SoftTutorialType.Electricity) != null, 10));
			// 1 is the reported value of a finished tutorial.
			Assert.Equal(1, GameState.Int(Reported(SoftTutorialType.Electricity)));
			Assert.Equal(new[] { SoftTutorialType.Electricity }, _completed);
			// the next one (the iron for the battery's order) leads on; the electricity's is not launched again
			Assert.True(Get<ISoftTutorial>().IsSomeTutorialNowWorking);
			// After completion the profile no longer allows this tutorial. A forced launch must
			// not add a second completion.
			Assert.False(Get<IPlayerProfile>().IsAllowToLaunchSoftTutorial(SoftTutorialType.Electricity));
			Get<SignalLaunchSoftTutorial>().Dispatch(SoftTutorialType.Electricity, false);
			PlayerLoopHost.Advance(1f);
			Assert.Single(_completed);

			// the iron (the desk still shown): the battery's order pressed, 3 s, the mine tapped, the iron dropped on its panel
			var desk = UIManager.GetPanel<OrderDeskPanelView>();
			Click(desk.GetOrderBoxStandByProduct(TutorialConst.BatteryID).GetComponent<Button>());
			PlayerLoopHost.Advance(0.5f);
			// The 3 s wait before the mine is tapped.
			PassTime(3);
			Assert.False(desk.Visible);
			// The mine is looked up by its type, not by a fixed map id.
			var mine = View(3, Get<IGameManager>().GetMap(new Id<IBusinessSector>(3)).FindMapObject(MapObjectintTypes.Mine).MapID.Value);
			Tap(mine);
			PlayerLoopHost.Advance(0.5f);
			var minePanel = UIManager.GetPanel<MinePanelView>();
			Assert.True(minePanel.Visible);
			// The drop onto the mine panel, done directly with its first draggable product.
			minePanel.MineDragReceiver.PutObject(minePanel.DraggableProductItems[0]);
			Assert.True(PlayerLoopHost.RunUntil(() => Reported(SoftTutorialType.IndustrialOrderDesk_ProduceIron) != null, 10));

			// the iron ready (the next one launched): its bubble tapped, the desk tapped, the battery's order sent, the power
			// station tapped, the replic, its upgrade pressed
			PassTime(60);
			PlayerLoopHost.Advance(2.5f);
			// `Single` fails if the mine shows no ready bubble, or more than one.
			Get<AllaVex.Engine.UI.IWorldSpaceCanvas>().ReadyProudctsController.ItemContainer.CurrentItems.Cast<ReadyProductItem>()
				.Single(b => b.MapObjectView == mine).OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
			PlayerLoopHost.Advance(2.5f);
			Tap(View(3, 60));
			PlayerLoopHost.Advance(0.5f);
			Click(desk.GetOrderBoxStandByProduct(TutorialConst.BatteryID).GetComponent<Button>());
			PlayerLoopHost.Advance(0.5f);
			Click(desk.OrderInfoPopup.SendOrderButton);
			Assert.True(PlayerLoopHost.RunUntil(() => !desk.Visible, 10)); // sent: the camera goes to the power station
			PlayerLoopHost.Advance(2.5f);
			Tap(Get<IGameManager>().GlobalCityMapView.PowerStationView);
			PlayerLoopHost.Advance(0.5f);
			Assert.True(upgrade.Visible);
			TapTheReplic();
			Click(upgrade.ButtonUpgrade);
			PlayerLoopHost.Advance(0.5f);
			Assert.True(PlayerLoopHost.RunUntil(() => Reported(SoftTutorialType.IndustrialOrderDesk_CollectIron) != null, 10));
			// Completions come in this order, each exactly once.
			Assert.Equal(new[] { SoftTutorialType.Electricity, SoftTutorialType.IndustrialOrderDesk_ProduceIron, SoftTutorialType.IndustrialOrderDesk_CollectIron }, _completed);
			Assert.Equal(1, GameState.Int(Reported(SoftTutorialType.IndustrialOrderDesk_ProduceIron)));
			Assert.Equal(1, GameState.Int(Reported(SoftTutorialType.IndustrialOrderDesk_CollectIron)));
			// An empty product list of order 1 in sector 3 is the sent battery order.
			Assert.Empty(_server.State.Player("order-desks")["sectors"]["3"]["orders"]["1"]["products"].AsArray()); // the battery's order sent
			Assert.False(Get<ISoftTutorial>().IsSomeTutorialNowWorking);
		}

		[Fact]
		public void TheLevel4IntroductionLeadsThroughTheLockedAreaTheCityOrderDeskAndTheFarmsGoalsToItsFirstFieldAndEndsOnce()
		{
			// a player of level 3 (the casino's tutorial done), the farm open (its quests building), the goals of the city order
			// desk and of the farm's first field in progress, the cinema in the town's locked sub-sector
			_server.State.Profile["level"] = 3;
			// The whole `soft_tutorial` object is replaced, so the casino's entry is the only
			// report.
			_server.State.Profile["soft_tutorial"] = new JsonObject { ["3"] = 1 };
			// 5 is the farm's section type, which matches the map "5" added below.
			_server.State.Profile["available_section_types"].AsArray().Add(5);
			var farmQuests = _server.State.FindMapObject(70).DeepClone();
			// Clones get map ids that no other object on the farm map uses.
			farmQuests["building_map_id"] = 71;
			var farmEntry = _server.State.FindMapObject(31).DeepClone();
			farmEntry["building_map_id"] = 72;
			((JsonObject)_server.State.Player("maps"))["5"] = new JsonObject
			{
				["map_size"] = new JsonObject { ["width"] = 40, ["height"] = 40 }, ["map_buildings"] = new JsonArray(farmEntry, farmQuests)
			};
			foreach (var goal in new[] { 14, 24 })
			{
				StoreQuest(goal, GameState.QuestInProgress);
			}
			// Moves the cinema into the locked sub-sector, which this test takes to be the first
			// locked sector.
			_server.State.FindMapObject(62)["building_position"] = new JsonObject { ["x"] = 32, ["y"] = 32 };
			Assert.True(StartReleaseBuild());

			// launched once the clouds lift: the locked area (where the cinema is), the camera on its centre, tapped: its popup, two replics
			var town = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(1));
			var locked = town.CityMapModel.SubSectors.LockedSectors[0].SubSector;
			Assert.True(PlayerLoopHost.RunUntil(() => Controls.ReplicsController.Visible, 10));
			// Time for the camera to fly to the locked area's centre.
			PlayerLoopHost.Advance(4f);
			var camera = Camera.main.transform;
			// This is the camera's ray meeting the ground plane y = 0. It assumes the camera looks
			// down (forward.y < 0). For example, at y = 20 with forward.y = -0.5 the point lies 40
			// units along forward.
			var ground = camera.position + camera.forward * (camera.position.y / -camera.forward.y);
			// xUnit compares to one decimal place. A locked area at X 20 with Width 10 must centre
			// the camera at 25.
			Assert.Equal(locked.X + locked.Width / 2f, ground.x, 1);
			Assert.Equal(locked.Y + locked.Height / 2f, ground.z, 1);
			TapTheReplic();
			Tap(town.GetLockedSubSectorView(locked.Id));
			PlayerLoopHost.Advance(0.5f);
			var unlock = UIManager.GetPanel<UnlockAreaPopupView>();
			Assert.True(unlock.Visible);
			TapTheReplic();
			TapTheReplic();
			Assert.False(unlock.Visible);

			// the town's goals: the quests building tapped, the city order desk's goal's card, the city order desk tapped, two replics
			var quests = UIManager.GetPanel<QuestsBuildingPanelView>();
			// Tapping the goal's card must close the quests panel before the next step.
			void TapTheGoal(int sector, int questsBuilding, int quest)
			{
				PlayerLoopHost.Advance(2f);
				Tap(View(sector, questsBuilding));
				PlayerLoopHost.Advance(1.5f);
				Assert.True(quests.Visible);
				Click(quests.GetQuestItem(new Id<IQuest>(quest)).GetComponent<Button>());
				Assert.True(PlayerLoopHost.RunUntil(() => !quests.Visible, 5));
			}
			TapTheGoal(1, 70, 14);
			PlayerLoopHost.Advance(2f);
			Tap(View(1, 61));
			PlayerLoopHost.Advance(0.5f);
			var cityDesk = UIManager.GetPanel<CityOrderDeskPanelView>();
			Assert.True(cityDesk.Visible);
			TapTheReplic();
			TapTheReplic();
			Assert.False(cityDesk.Visible);

			// the farm's goal: its quests building tapped, its first field's card; the HUD's farm button, the field bought
			TapTheGoal(5, 71, 24);
			var shop = UIManager.GetPanel<BuildingsShopPanelView>();
			var hud = UIManager.GetPanel<HudView>();
			// The farm button's animation marks where the tutorial points. It is waited for before
			// the press.
			Assert.True(PlayerLoopHost.RunUntil(() => hud.AnimationButtonAgro.enabled, 10));
			Click(hud.ButtonAgro);
			BuildingItem field = null;
			// `field` is assigned inside the poll so the card found can be used after it.
			Assert.True(PlayerLoopHost.RunUntil(() => (field = shop.BuildingsContainer.CurrentItems.Cast<BuildingItem>()
				.SingleOrDefault(i => i.CurrentMapObject.ObjectTypeID.Value == TutorialConst.AgriculturalFieldID)) != null, 10));
			// The tutorial ends only with the field bought.
			Assert.Empty(_completed);
			Click(field.GetBuyButtonGameObject().GetComponent<Button>());

			Assert.True(PlayerLoopHost.RunUntil(() => Reported(SoftTutorialType.IntroLevel4) != null, 10));
			Assert.Equal(1, GameState.Int(Reported(SoftTutorialType.IntroLevel4)));
			Assert.Equal(new[] { SoftTutorialType.IntroLevel4 }, _completed);
			// a level-up launches it again (SoftTutorial.OnUserLevelUp): it is done
			Get<SignalLaunchSoftTutorial>().Dispatch(SoftTutorialType.IntroLevel4, false);
			PlayerLoopHost.Advance(1f);
			// Done tutorials are not relaunched, so nothing is running after the forced launch.
			Assert.False(Get<ISoftTutorial>().IsSomeTutorialNowWorking);
			Assert.Single(_completed);
		}

		[Fact]
		public void TheCasinoTutorialLeadsFromItsGoalToTheCasinosFreeSpinAndTheNanoGemsAndEndsOnce()
		{
			// a player of level 2 with the casino's goal; the wheel's first award: nano gems (the tutorial's free spin shows them)
			_server.State.Profile["level"] = 2;
			// Index 0 makes the free spin land on 5 nano gems (type 2, no product).
			_server.State.Player("casino")["awards"].AsArray().Insert(0, new JsonObject { ["type"] = 2, ["count"] = 5, ["product_id"] = -1 });
			StoreQuest(10, GameState.QuestInProgress);
			Assert.True(StartReleaseBuild());

			// launched once the clouds lift: the quests building tapped, the casino's goal, a replic
			Assert.True(PlayerLoopHost.RunUntil(() => Get<ISoftTutorial>().IsSomeTutorialNowWorking, 10));
			PlayerLoopHost.Advance(2f);
			Tap(View(1, 70));
			PlayerLoopHost.Advance(1.5f);
			Assert.True(UIManager.GetPanel<QuestsBuildingPanelView>().Visible);
			TapTheReplic();
			Assert.False(UIManager.GetPanel<QuestsBuildingPanelView>().Visible);

			// the casino tapped: its free spin, its award claimed: the nano gems' popup
			PlayerLoopHost.Advance(2f);
			Tap(Get<IGameManager>().GlobalCityMapView.CasinoBuildingView);
			PlayerLoopHost.Advance(2.5f);
			var casino = UIManager.GetPanel<CasinoPanelView>();
			Assert.True(casino.Visible);
			Click(casino.FreeSpinButton);
			var reward = UIManager.GetPanel<CasinoRewardPopupView>();
			Assert.True(PlayerLoopHost.RunUntil(() => reward.Visible, 15));
			PlayerLoopHost.Advance(2f);
			Click(reward.ClaimButton);
			var gems = UIManager.GetPanel<NanoGemsPopupView>();
			var shown = false;
			// `shown` latches once the gems popup has been visible. Without it the condition would
			// already hold before the popup opens, because the popup and the casino are both
			// hidden at that point.
			Assert.True(PlayerLoopHost.RunUntil(() => (shown |= gems.Visible) && !gems.Visible && !casino.Visible, 15));
			Assert.Equal(5, Get<IPlayerProfile>().PlayerResources.NanoGems);

			// the HUD's nano gems (shown now): their panel, the last replic
			var hud = UIManager.GetPanel<HudView>();
			// The HUD's nano gems button appears only once the player has gems.
			Assert.True(PlayerLoopHost.RunUntil(() => hud.GameObjectNanoGems.activeSelf, 5));
			Click(hud.GameObjectNanoGems.GetComponent<Button>());
			Assert.True(UIManager.GetPanel<NanoGemsPanelView>().Visible);
			TapTheReplic();

			Assert.True(PlayerLoopHost.RunUntil(() => Reported(SoftTutorialType.Casino) != null, 10));
			Assert.Equal(1, GameState.Int(Reported(SoftTutorialType.Casino)));
			Assert.Equal(5, GameState.Int(_server.State.Profile["nano_gems"]));
			Assert.False(Get<ISoftTutorial>().IsSomeTutorialNowWorking);
			Assert.False(Get<IPlayerProfile>().IsAllowToLaunchSoftTutorial(SoftTutorialType.Casino));
		}

		[Fact]
		public void TheCityOrderDesksTutorialLeadsThroughLoadingTheFirstTrucksSlotItsTripAndItsAwardAndEndsOnce()
		{
			// the goal of sending orders from the city order desk in progress; the first truck's one order: two ore (the player has ten)
			StoreQuest(27, GameState.QuestInProgress);
			var truck = _server.State.Player("city-order-desk")["orders"]["1"];
			// Leaves the first truck a single order.
			truck["products"].AsArray().RemoveAt(1);
			Assert.True(StartReleaseBuild());

			// launched once the clouds lift: the city order desk tapped, the first slot, its load button
			Assert.True(PlayerLoopHost.RunUntil(() => Get<ISoftTutorial>().IsSomeTutorialNowWorking, 10));
			PlayerLoopHost.Advance(2f);
			Tap(View(1, 61));
			PlayerLoopHost.Advance(0.5f);
			var desk = UIManager.GetPanel<CityOrderDeskPanelView>();
			Assert.True(desk.Visible);
			Click(desk.TrackViews[0].TruckSlotViews[0].SlotButton);
			PlayerLoopHost.Advance(0.5f);
			Click(desk.InfoPanel.LoadProductButton.GetComponent<Button>());

			// the trip's skip button pointed at (3 s later), pressed, its premium price confirmed
			bool Pointing() => Controls.TutorialLookAtControllerOverlay.Visible || Controls.TutorialLookAtControllerWorldSpace.Visible;
			Assert.True(PlayerLoopHost.RunUntil(Pointing, 10));
			// 1 is the truck's status once loaded, before the skip.
			Assert.Equal(1, GameState.Int(truck["status"]));
			Click(desk.TrackViews[0].SkipTripTimeButton);
			var buy = ((PopupsManager)Get<IPopupManager>()).Get<BuyPopupView>();
			Assert.True(PlayerLoopHost.RunUntil(() => buy.Visible, 5));
			Click(buy.YesButton);

			// the truck back (the desk still shown): its award in the first slot, pointed at 3 s later, taken
			Assert.True(PlayerLoopHost.RunUntil(() => !Pointing(), 10));
			Assert.True(PlayerLoopHost.RunUntil(Pointing, 10));
			// 2 is the status of a truck that is back with its award.
			Assert.Equal(2, GameState.Int(truck["status"]));
			Assert.True(desk.TrackViews[0].TruckSlotViews[0].IsAward);
			Assert.Empty(_completed);
			Click(desk.TrackViews[0].TruckSlotViews[0].SlotButton);

			Assert.True(PlayerLoopHost.RunUntil(() => Reported(SoftTutorialType.CityOrderDeskSendOrders) != null, 10));
			Assert.Equal(new[] { SoftTutorialType.CityOrderDeskSendOrders }, _completed);
			Assert.Equal(2, GameState.Int(_server.State.Profile["user_products"]["327"])); // the award: two bars
			Assert.True(PlayerLoopHost.RunUntil(() => StoredQuestStatus(27) == GameState.QuestAchieved, 10)); // its goal achieved
			Assert.False(Get<ISoftTutorial>().IsSomeTutorialNowWorking);
		}

		[Fact]
		public void TheCinemasTutorialLeadsFromTheCityOrderDesksGoalCollectedToTheCinemasGoalAndTheCinemaAndEndsOnce()
		{
			// the goal of sending orders from the city order desk achieved
			StoreQuest(27, GameState.QuestAchieved);
			Assert.True(StartReleaseBuild());

			// its award collected: the quests building tapped, the goal's collect button, the reward box claimed
			PlayerLoopHost.Advance(2f);
			Tap(View(1, 70));
			PlayerLoopHost.Advance(0.5f);
			var quests = UIManager.GetPanel<QuestsBuildingPanelView>();
			Assert.True(quests.Visible);
			// The cinema's tutorial launches only after the achieved goal is collected.
			Assert.False(Get<ISoftTutorial>().IsSomeTutorialNowWorking);
			Click(quests.GetQuestItem(TutorialConst.QuestSendOrdersInCityOD).CollectButton);
			PlayerLoopHost.Advance(1.5f);
			Click(UIManager.GetPanel<RewardBoxPopupView>().ClaimButton);

			// launched: the cinema's goal shown (3 s on the wall clock), the quests closed; the cinema held: chosen
			Assert.True(PlayerLoopHost.RunUntil(() => Get<ISoftTutorial>().IsSomeTutorialNowWorking, 10));
			Assert.NotNull(quests.GetQuestItem(TutorialConst.QuestCinema));
			Assert.True(PlayerLoopHost.RunUntil(() => !quests.Visible, 10));
			PlayerLoopHost.Advance(2f);
			Assert.Empty(_completed);
			// The cinema held, which chooses it and ends the tutorial.
			LongTapAndDrag(View(1, 62));

			Assert.True(PlayerLoopHost.RunUntil(() => Reported(SoftTutorialType.Cinema) != null, 10));
			Assert.Equal(new[] { SoftTutorialType.Cinema }, _completed);
			// Collecting the award moves quest 27 from achieved to completed.
			Assert.Equal(GameState.QuestCompleted, StoredQuestStatus(27));
			Assert.False(Get<ISoftTutorial>().IsSomeTutorialNowWorking);
		}
	}
}
