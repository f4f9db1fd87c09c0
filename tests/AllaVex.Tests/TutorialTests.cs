using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using AllaVex.Engine.Storyline;
using AllaVex.Engine.UI.Extensions.BuildingsShopPanel;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.Settings.GamePrefs;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using AllaVex.GameServer;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.GameLogic.Upgrade;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The hard tutorial of a new player, the soft tutorials, the hints and the storyline. The step views of the
	/// first steps (HardTutorialView*) are in the scene and lead their steps; where a test is not about a step's actions, it
	/// calls the step's completion as the view does when they are done.</summary>
	[Collection("GameServer")]
	public class TutorialTests : GameTest
	{
		/// <summary>
		/// Each started step with the completion its view would call; a test calls it to move on
		/// where the step's actions are not what it checks.
		/// </summary>
		private readonly List<(StepType Step, Action Complete)> _started = new List<(StepType, Action)>();
		private int _storylinePlayed;

		public TutorialTests(GameServerFixture server) : base(server)
		{
		}

		/// <summary>
		/// Read from the server's state on every use, so it shows what the client has reported so
		/// far.
		/// </summary>
		private int ServerStep => GameState.Int(_server.State.Profile["tutorial_step"]);

		/// <summary>Starts a player at <paramref name="step"/> (the server's tutorial_step); records the steps started
		/// (SignalOnTutorialStepStarted, what the step views listen to).</summary>
		private bool Start(int step)
		{
			// Written before the start, so the profile the client loads carries this step.
			_server.State.Profile["tutorial_step"] = step;
			return Start(() =>
			{
				// The listeners go in through the start's callback, so they are in place before
				// any step that the start itself begins.
				Get<SignalOnTutorialStepStarted>().AddListener((s, complete) => _started.Add((s, complete)));
				Get<SignalStartPlayingStoryline>().AddListener(() => _storylinePlayed++);
			});
		}

		[Fact]
		public void ANewPlayerPlaysTheStorylineThenTheHardTutorialStepByStepEachReportedToTheServer()
		{
			// a new player's town has no road yet to the city hall's street; its warehouse stands away from its marked place,
			var path = TutorialConst.RoadToCityHall;
			var townBuildings = _server.State.Map(1)["map_buildings"].AsArray();
			static bool On(JsonNode b, Vector2F cell) => GameState.Int(b["building_position"]["x"]) == cell.intX && GameState.Int(b["building_position"]["y"]) == cell.intY;
			// First throws if a cell of the path has no building, so the starting state must hold
			// one on every cell of the road. Removing them leaves the road for the player to draw.
			path.ForEach(cell => townBuildings.Remove(townBuildings.First(b => On(b, cell))));
			var warehouse = _server.State.FindMapObject(2);
			// Placed at (22, 22), away from its marked place, so the drag must move it and the
			// server must see the move.
			warehouse["building_position"] = new JsonObject { ["x"] = 22, ["y"] = 22 };
			townBuildings.Remove(_server.State.FindMapObject(3)); // it has no dwelling yet (its food station covers none)
			_server.State.FindMapObject(30)["cover_buildings"] = new JsonArray();
			// nor a metal bars factory; its industry map holds the factory's marked place (row 56), reached by a road, its power
			// plant beside it (its area reaches the place when laid to the bottom right)
			_server.State.FindMapObject(40)["building_position"] = new JsonObject { ["x"] = 17, ["y"] = 52 };
			var heavyBuildings = _server.State.Map(3)["map_buildings"].AsArray();
			// ToList copies the matches first, because removing from the JsonArray while it is
			// being enumerated would throw. Every object of id 97 goes, so the one bought from the
			// shop later is the only one FastFinish's Single can find.
			heavyBuildings.Where(b => GameState.Int(b["building_id"]) == 97).ToList().ForEach(b => heavyBuildings.Remove(b));
			_server.State.Map(3)["map_size"] = new JsonObject { ["width"] = 64, ["height"] = 64 };
			// Range(7, 49) gives rows 7 to 55 in column 11, and Range(12, 11) gives columns 12 to
			// 22 in row 55. That makes 60 road cells down the map's left side and along the row
			// just above the factory's place, all within the 64 by 64 size set above.
			foreach (var (x, y) in Enumerable.Range(7, 49).Select(y => (11, y)).Concat(Enumerable.Range(12, 11).Select(x => (x, 55))))
			{
				heavyBuildings.Add(_server.State.NewMapObject(_server.State.BuildingModel(1, 0), x, y));
				_server.State.StartConstruction(heavyBuildings.Last().AsObject(), 0);
			}
			// the intercity road to the heavy industry is locked (the industry under clouds), repaired for two ore
			var intercityRoad = _server.State.Map(0)["map_buildings"].AsArray().Single(b => GameState.Int(b["building_logic_type"]) == (int)MapObjectintTypes.IntercityRoad);
			intercityRoad["lock"] = true;
			intercityRoad["unlock_products"] = new JsonObject();
			// The same cost goes in all three lists: two of product 157 each.
			foreach (var list in new[] { "products_both", "products_heavy", "products_farm" })
			{
				intercityRoad["unlock_products"][list] = new JsonArray(new JsonObject { ["product_id"] = 157, ["count"] = 2 });
			}
			Assert.True(Start((int)StepType.Storyline)); // the storyline plays, then the start ends
			Assert.Equal(1, _storylinePlayed);
			var tutorial = Get<IHardTutorial>();
			var completed = new List<StepType>();
			// Registered only after the start, yet it still sees the storyline's completion: the
			// list checked at the fifth step begins with Storyline.
			Get<SignalOnTutorialStepCompleted>().AddListener(completed.Add);
			// One completion (the storyline) and one start (the road) mark the hand-over to the
			// first hard step.
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 1 && _started.Count == 1, 10));
			Assert.Equal(StepType.BuildRoadForCityHall, _started[0].Step);
			Assert.IsType<HardTutorialViewBuildRoadForCityHall>(tutorial.CurrentTutorialView);

			// the road: the hello (a tap), the HUD's road button, its add button, the road drawn from the street to the city
			// hall's (a touch on its first cell, a swipe to its last), the confirm panel's build button
			var controls = Get<ITutorialViewSharedControls>();
			var hud = UIManager.GetPanel<HudView>();
			Assert.True(PlayerLoopHost.RunUntil(() => controls.ReplicsController.Visible, 10));
			PlayerLoopHost.Advance(0.1f);
			Click(controls.FullBlockerGUI.BlockerButton);
			Assert.True(PlayerLoopHost.RunUntil(() => hud.AnimationButtonRoad.enabled, 10));
			Click(hud.ButtonRoad);
			PlayerLoopHost.Advance(0.1f);
			Click(hud.ButtonRoadAdd);
			PlayerLoopHost.Advance(0.1f);
			var town = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(1));
			// A cell's centre in world space is the map's origin plus half a cell on each axis.
			// For example, cell (3, 4) lies at origin + (3.5, 0, 4.5).
			Vector3 Screen(Vector2F cell) => Camera.main.WorldToScreenPoint(town.transform.position + new Vector3(cell.X + 0.5f, 0f, cell.Y + 0.5f));
			Swipe(Screen(path[0]), Screen(path[path.Count - 1]), Screen(path[path.Count - 1]));
			var confirm = UIManager.GetPanel<ConstractConfirmPanelView>();
			Assert.True(PlayerLoopHost.RunUntil(() => confirm.BuildButton.enabled, 10));
			Click(confirm.BuildButton);
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 2, 10));
			Assert.All(path, cell => Assert.Contains(_server.State.Map(1)["map_buildings"].AsArray(), b => On(b, cell)));
			Assert.Equal((int)StepType.MoveWarehouseToRoad, ServerStep);

			// the warehouse: held, dragged to its marked place, built (the build button honours the place: a tap on it needs it
			// interactable)
			Assert.IsType<HardTutorialViewMoveWarehouseToRoad>(tutorial.CurrentTutorialView);
			PlayerLoopHost.Advance(0.1f);
			var warehouseView = town.GetMapObjectById(town.CityMapModel.FindMapObject(MapObjectintTypes.Warehouse).MapID);
			PlayerLoopHost.Advance(2f); // the step's camera comes to the warehouse
			LongTapAndDrag(warehouseView); // held: selected
			// Drags a map object from where it stands to a place. The centre value is added to
			// both of the place's coordinates, so the end point falls inside the footprint rather
			// than on its corner: 1 for the warehouse, 2 for the shop's buildings. For example,
			// place (10, 12) with centre 2 ends at (12, 0, 14) in the map's space.
			void DragTo(Component view, Vector2F place, float centre)
			{
				PlayerLoopHost.Advance(2f);
				var from = ScreenPoint(view);
				var to = Camera.main.WorldToScreenPoint(view.transform.parent.TransformPoint(new Vector3(place.X + centre, 0, place.Y + centre)));
				Swipe(from, (from + to) / 2, to, to);
				PlayerLoopHost.Advance(0.1f);
			}
			DragTo(warehouseView, TutorialConst.WarehousePos, 1);
			// The wait is on interactable, not just enabled, because the button honours the place.
			Assert.True(PlayerLoopHost.RunUntil(() => confirm.BuildButton.IsInteractable(), 10));
			Click(confirm.BuildButton);
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 3, 10));
			Assert.True(PlayerLoopHost.RunUntil(() => On(warehouse, TutorialConst.WarehousePos), 10)); // the move's own request
			Assert.Equal((int)StepType.BuildResidental, ServerStep);

			// the first dwelling: the HUD's town build button (the shop, on its residential tab), the studio's buy button, the
			// hint (a tap; the dwellings' have one), the studio dragged to its marked place, the confirm panel's build button
			Assert.IsType<HardTutorialViewBuildResidental>(tutorial.CurrentTutorialView);
			var shop = UIManager.GetPanel<BuildingsShopPanelView>();
			// Buys building id from the town's shop (or, with heavy, the industry's), drags it to
			// place and confirms. done is the count of completed steps that must then be reached,
			// and hint adds the tap that closes the hint after the buy.
			void BuildFromShop(int id, Vector2F place, int done, bool heavy = false, bool hint = false)
			{
				Assert.True(PlayerLoopHost.RunUntil(() => (heavy ? hud.AnimationButtonIndustrial : hud.AnimationButtonCity).enabled, 10));
				PlayerLoopHost.Advance(0.1f);
				Click(heavy ? hud.ButtonIndustrial : hud.ButtonCity);
				BuildingItem item = null;
				// The item is caught inside the wait's condition. SingleOrDefault throws should
				// the shop list the id twice.
				Assert.True(PlayerLoopHost.RunUntil(() => (item = shop.BuildingsContainer.CurrentItems.Cast<BuildingItem>()
					.SingleOrDefault(i => i.CurrentMapObject.ObjectTypeID.Value == id)) != null, 10));
				PlayerLoopHost.Advance(0.1f);
				Click(item.GetBuyButtonGameObject().GetComponent<Button>());
				PlayerLoopHost.Advance(0.1f);
				if (hint) Click(controls.FullBlockerGUI.BlockerButton);
				PlayerLoopHost.Advance(0.1f);
				// The building just bought is the selected object, so it is the one dragged.
				DragTo(Get<IGameManager>().CurrentSelectedObjectView, place, 2);
				Assert.True(PlayerLoopHost.RunUntil(() => confirm.BuildButton.IsInteractable(), 10));
				Click(confirm.BuildButton);
				Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == done, 10));
			}
			BuildFromShop(TutorialConst.StudioID, TutorialConst.ResidentalPos, 4, hint: true);
			var built = Assert.Single(_server.State.Map(1)["map_buildings"].AsArray(), b => GameState.Int(b["building_id"]) == TutorialConst.StudioID);
			Assert.True(On(built, TutorialConst.ResidentalPos));
			// A positive build time marks a building still under construction; after the fast
			// finish it reads -1.
			Assert.True(GameState.Int(built["building_build_time"]) > 0);
			Assert.Equal((int)StepType.FastFinishBuildResidental, ServerStep);

			// the dwelling's fast finish: a tap on the studio, its construction bar's speed-up button (free in the tutorial: no buy
			// popup, no premium coins taken by the server either)
			Assert.True(PlayerLoopHost.RunUntil(() => _started.Count == 4, 10));
			Assert.IsType<HardTutorialViewFastFinishBuildResidental>(tutorial.CurrentTutorialView);
			// Speeds up the one unfinished building of id on map (the town by default), then
			// checks that the step completes with no purchase.
			void FastFinish(int id, int done, Assets.Scripts.Engine.BuildingSystem.CityMap.CityMapView map = null)
			{
				PlayerLoopHost.Advance(0.5f);
				map ??= town;
				// Single needs exactly one unfinished building of the id. The third studio passes
				// because the first has been finished by then.
				var view = map.GetMapObjectById(map.CityMapModel.MapObjects.Single(o => o.ObjectTypeID.Value == id && !o.IsConstructed).MapID);
				// Read before the tap, so the comparison below covers only the speed-up.
				var premium = GameState.Int(_server.State.Profile["premium_coins"]);
				Tap(view);
				PlayerLoopHost.Advance(0.5f);
				Click(view.ProgressBarComponent.ConstructionProgressBar.SpeedUpButton.GetComponent<Button>());
				PassTime(3); // the player waits before the next step's tap (its own waits run on the wall clock)
				Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == done, 10));
				Assert.False(UIManager.GetPanel<BuyPopupView>().Visible);
				Assert.True(GameState.Int(_server.State.Profile["premium_coins"]) >= premium); // none taken (a level reached gives some)
			}
			FastFinish(TutorialConst.StudioID, 5);
			Assert.Equal(-1, GameState.Int(built["building_build_time"]));
			Assert.Equal((int)StepType.UpgradeResidentalWithProducts, ServerStep);
			Assert.Equal(new[] { StepType.Storyline, StepType.BuildRoadForCityHall, StepType.MoveWarehouseToRoad, StepType.BuildResidental,
				StepType.FastFinishBuildResidental }, completed);

			// the dwelling's upgrade with products: a tap on the dwelling (its upgrade panel), its product slot dropped on it
			Assert.True(PlayerLoopHost.RunUntil(() => _started.Count == 5, 10));
			Assert.IsType<HardTutorialViewUpgradeResidentalWithProducts>(tutorial.CurrentTutorialView);
			PlayerLoopHost.Advance(2.5f);
			var dwelling = town.GetMapObjectById(town.CityMapModel.FindMapObject(MapObjectintTypes.DwellingHouse).MapID);
			// Opens the upgrade panel of the view's building, hands over its first slot and buys
			// what it lacks. The slot must be short of products when the panel opens.
			void UpgradeWithProducts(Component view)
			{
				Tap(view);
				PlayerLoopHost.Advance(0.5f);
				PassTime(1); // the step's wait for the panel runs on the wall clock (RealTimeTimer)
				PlayerLoopHost.Advance(0.5f);
				var upgrade = UIManager.GetPanel<UpgradeWithProductsPanelView>();
				// the new player lacks its product: the missing products' popup's buy button, the buy popup's confirm
				var slot = upgrade.UpgradeItems[0];
				Assert.Equal(DraggableUpgradeItemStatus.ProductNotEnough, slot.CurrentStatus);
				upgrade.DragReceiver.PutObject(slot);
				PlayerLoopHost.Advance(0.5f);
				Click(UIManager.GetPanel<NotEnoughtResourcesPanel>().BuyButton);
				PlayerLoopHost.Advance(0.5f);
				Click(UIManager.GetPanel<BuyPopupView>().YesButton);
				PlayerLoopHost.Advance(0.5f);
			}
			UpgradeWithProducts(dwelling);
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 6 && GameState.Int(built["building_level"]) == 1, 10));
			Assert.Null((_server.State.Profile["user_products"] as JsonObject)?["327"]); // bought and handed in
			Assert.Equal((int)StepType.BuildSecondResidental, ServerStep);

			// the second dwelling (a duplex) built from the shop and finished fast as the first
			BuildFromShop(142, TutorialConst.Residental2Pos, 7, hint: true);
			Assert.Equal((int)StepType.FastFinishBuildSecondResidental, ServerStep);
			FastFinish(142, 8);
			Assert.Equal((int)StepType.CollectTaxes, ServerStep);

			// the taxes: the city hall has none ready yet (the step's view then passes on by itself, after its wait on the
			// wall clock)
			System.Threading.Thread.Sleep(1200);
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 9, 10));
			Assert.False(Get<IPlayerProfile>().UserCity.CityTaxes.IsReadyToCollect);
			Assert.Equal((int)StepType.BuildHappinesBuilding, ServerStep);

			// the first goal: a tap on the quests building (after the step's wait on the wall clock) shows its panel
			System.Threading.Thread.Sleep(2200);
			PlayerLoopHost.Advance(3f);
			Tap(town.GetMapObjectById(town.CityMapModel.FindMapObject(MapObjectintTypes.Quests).MapID));
			PlayerLoopHost.Advance(0.5f);
			var questsPanel = UIManager.GetPanel<AllaVex.Engine.UI.Extensions.QuestsBuildingPanel.QuestsBuildingPanelView>();
			Assert.True(questsPanel.Visible);
			// the goal's replic (a tap), its card pressed, then the park built from the shop's entertainment tab
			Click(controls.FullBlockerGUI.BlockerButton);
			PlayerLoopHost.Advance(0.5f);
			Click(questsPanel.GetQuestItem(TutorialConst.QuestFirstGoalID).GetComponent<Button>());
			PlayerLoopHost.Advance(0.5f);
			Assert.False(questsPanel.Visible);
			BuildFromShop(TutorialConst.ParkID, TutorialConst.ParkPos, 10);
			var park = Assert.Single(_server.State.Map(1)["map_buildings"].AsArray(), b => GameState.Int(b["building_id"]) == TutorialConst.ParkID);
			Assert.True(On(park, TutorialConst.ParkPos));
			Assert.Equal((int)StepType.FastFinishBuildHappinesBuilding, ServerStep);
			FastFinish(TutorialConst.ParkID, 11);
			Assert.Equal((int)StepType.ChangeHappinessBuildingAoe, ServerStep);

			// the park's area: a tap on the park (its panels), its area's bottom-right toggle
			PlayerLoopHost.Advance(2f);
			var parkView = town.GetMapObjectById(town.CityMapModel.FindMapObject(MapObjectintTypes.EntertainmentBuilding).MapID);
			Tap(parkView);
			PlayerLoopHost.Advance(0.5f);
			// Setting isOn fires the toggle's onValueChanged, as a tap would.
			UIManager.GetPanel<AllaVex.Engine.UI.Views.Entertaiment.EntertaimentAoeLayoutPanelView>().GetToggleFor(AllaVex.GameLogic.BuildingSystem.MapObjects.AoeLayout.BottomRight).isOn = true;
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 12, 10));
			Assert.True(PlayerLoopHost.RunUntil(() => GameState.Int(park["aoe_type"]) == 2, 10));
			Assert.Equal((int)StepType.CollectRewardsForFirstGoal, ServerStep);

			// the first goal's rewards: a tap on the quests building, the goal's collect button, the box's claim button
			PlayerLoopHost.Advance(2f);
			Tap(town.GetMapObjectById(town.CityMapModel.FindMapObject(MapObjectintTypes.Quests).MapID));
			PlayerLoopHost.Advance(0.5f);
			Assert.True(questsPanel.Visible);
			Click(questsPanel.GetQuestItem(TutorialConst.QuestFirstGoalID).CollectButton);
			PlayerLoopHost.Advance(1.5f);
			Click(UIManager.GetPanel<RewardBoxPopupView>().ClaimButton);
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 13, 10));
			Assert.Equal(GameState.QuestCompleted, StoredQuestStatus(1));
			Assert.Equal((int)StepType.BuildThirdResidental, ServerStep);

			// the second goal: its card pressed (after the step's waits on the wall clock), then a third dwelling
			PassTime(3);
			Click(controls.FullBlockerGUI.BlockerButton); // its replic
			PlayerLoopHost.Advance(0.1f);
			PassTime(3);
			Click(questsPanel.GetQuestItem(TutorialConst.QuestSecondGoalID).GetComponent<Button>());
			PlayerLoopHost.Advance(0.5f);
			BuildFromShop(TutorialConst.StudioID, TutorialConst.Residental3Pos, 14);
			Assert.Equal((int)StepType.FastFinishBuildThirdResidental, ServerStep);
			FastFinish(TutorialConst.StudioID, 15);
			Assert.Equal((int)StepType.UpgradeThirdResidentalToFirstLevel, ServerStep);

			// the third dwelling's upgrade: the replic (a tap), then as the first's
			Assert.True(PlayerLoopHost.RunUntil(() => controls.ReplicsController.Visible, 10));
			PlayerLoopHost.Advance(0.1f);
			Click(controls.FullBlockerGUI.BlockerButton);
			PlayerLoopHost.Advance(2.5f);
			var third = Assert.Single(_server.State.Map(1)["map_buildings"].AsArray(), b => On(b, TutorialConst.Residental3Pos));
			UpgradeWithProducts(town.GetMapObjectById(new Id<AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject>(GameState.Int(third["building_map_id"]))));
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 16 && GameState.Int(third["building_level"]) == 1, 10));
			Assert.Equal((int)StepType.UnlockHeavySector, ServerStep);

			// the heavy sector: two replics (a tap each)
			foreach (var _ in new[] { 1, 2 })
			{
				Assert.True(PlayerLoopHost.RunUntil(() => controls.ReplicsController.Visible, 10));
				PlayerLoopHost.Advance(0.5f);
				Click(controls.FullBlockerGUI.BlockerButton);
				PlayerLoopHost.Advance(0.5f);
			}
			// the intercity road tapped (where the camera has gone): its repair panel, its repair button
			PlayerLoopHost.Advance(2f);
			var road = Get<IGameManager>().GlobalCityMapView.IntercityRoadView;
			Tap(road);
			PlayerLoopHost.Advance(0.5f);
			var repair = UIManager.GetPanel<RepairBuildingPanel>();
			Assert.True(repair.Visible);
			// Still sixteen while the repair panel is open: the step completes only once the
			// repair is pressed.
			Assert.Equal(16, completed.Count);
			Click(repair.RepairButton);
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 17, 10));
			Assert.False(Get<IGameManager>().GlobalCityMap.IntercityRoad.IsLocked);
			Assert.False(Get<IGameManager>().IsSectorLocked(new Id<IBusinessSector>(3)));
			Assert.False(intercityRoad["lock"].GetValue<bool>());
			Assert.Equal((int)StepType.ProduceIron, ServerStep);

			// the iron: after the step's wait, the replic (a tap), a tap on the mine (its panel), the iron dropped on it; its
			// time passes (5 s in the tutorial, on both sides); its bubble tapped
			PassTime(1);
			Assert.True(PlayerLoopHost.RunUntil(() => controls.ReplicsController.Visible, 10));
			PlayerLoopHost.Advance(0.5f);
			Click(controls.FullBlockerGUI.BlockerButton);
			PlayerLoopHost.Advance(2.5f);
			var heavy = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(3));
			var mineView = heavy.GetMapObjectById(heavy.CityMapModel.FindMapObject(MapObjectintTypes.Mine).MapID);
			Tap(mineView);
			PlayerLoopHost.Advance(0.5f);
			var minePanel = UIManager.GetPanel<AllaVex.GameLogic.MinePanel.MinePanelView>();
			Assert.True(minePanel.Visible);
			// The product item is put on the receiver directly, in place of a drag.
			minePanel.MineDragReceiver.PutObject(minePanel.DraggableProductItems[0]);
			PlayerLoopHost.Advance(0.5f);
			// Five seconds: the production time in the tutorial, on both sides.
			PassTime(5);
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 18, 10));
			Assert.Equal((int)StepType.CollectIron, ServerStep);
			PlayerLoopHost.Advance(2.5f);
			// Single: after one production, exactly one ready bubble may belong to the mine.
			Get<AllaVex.Engine.UI.IWorldSpaceCanvas>().ReadyProudctsController.ItemContainer.CurrentItems.Cast<ReadyProductItem>()
				.Single(b => b.MapObjectView == mineView).OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 19, 10));
			Assert.Equal((int)StepType.UpgradeSecondResidentalWithProducts, ServerStep);

			// the first dwelling's next level with the iron: a tap on it, its panel's upgrade button, its iron dropped
			PlayerLoopHost.Advance(2.5f);
			Tap(town.GetMapObjectById(new Id<AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject>(GameState.Int(built["building_map_id"]))));
			PlayerLoopHost.Advance(0.5f);
			Click(UIManager.GetPanel<DwellingPanelView>().UpgradeButton);
			PlayerLoopHost.Advance(0.5f);
			PassTime(1);
			var ironSlot = UIManager.GetPanel<UpgradeWithProductsPanelView>().UpgradeItems[0];
			UIManager.GetPanel<UpgradeWithProductsPanelView>().DragReceiver.PutObject(ironSlot);
			PlayerLoopHost.Advance(0.5f);
			Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == 20 && GameState.Int(built["building_level"]) == 2, 10));
			Assert.Equal(7, GameState.Int(_server.State.Profile["user_products"]["157"])); // two went to the intercity road
			Assert.Equal((int)StepType.UnlockSecondSlotInMine, ServerStep);

			// the mine's second slot: after the step's wait, the replic (a tap), a tap on the third dwelling, its panel's upgrade
			// button, the replic (a tap), a tap on the mine, its new slot's button (free in the tutorial: no buy popup)
			void Done(int count)
			{
				Assert.True(PlayerLoopHost.RunUntil(() => completed.Count == count, 10));
			}
			// Waits for the replic to show, then taps it away.
			void Replic()
			{
				Assert.True(PlayerLoopHost.RunUntil(() => controls.ReplicsController.Visible, 10));
				PlayerLoopHost.Advance(0.5f);
				Click(controls.FullBlockerGUI.BlockerButton);
				PlayerLoopHost.Advance(0.5f);
			}
			PassTime(2);
			Replic();
			PlayerLoopHost.Advance(2f);
			Tap(town.GetMapObjectById(new Id<AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject>(GameState.Int(third["building_map_id"]))));
			PlayerLoopHost.Advance(0.5f);
			Click(UIManager.GetPanel<DwellingPanelView>().UpgradeButton);
			PlayerLoopHost.Advance(0.5f);
			Replic();
			PlayerLoopHost.Advance(2f);
			Tap(mineView);
			PlayerLoopHost.Advance(0.5f);
			Click(minePanel.BuyNewSlotButton);
			Done(21);
			// Single: the industry map must hold exactly one object of logic type 14, and its slot
			// count is read from the server.
			var mine = _server.State.Map(3)["map_buildings"].AsArray().Single(b => GameState.Int(b["building_logic_type"]) == 14);
			Assert.True(PlayerLoopHost.RunUntil(() => GameState.Int(mine["slots_avaible"]) == 2, 10));
			Assert.Equal((int)StepType.ProduceTwoIron, ServerStep);
			// free in the tutorial (no buy popup) on both sides
			Assert.Equal(Get<IPlayerProfile>().PlayerResources.HardCurrency, GameState.Int(_server.State.Profile["premium_coins"]));

			// two iron at once: a tap on the mine, the iron dropped twice; its time passes; the replic (a tap), its bubbles tapped
			PlayerLoopHost.Advance(2.5f);
			// The mine is tapped only if its panel is not still open from buying the slot.
			if (!minePanel.Visible) Tap(mineView);
			PlayerLoopHost.Advance(0.5f);
			minePanel.MineDragReceiver.PutObject(minePanel.DraggableProductItems[0]);
			PlayerLoopHost.Advance(0.5f);
			// The same first item is put a second time, filling the new slot as well.
			minePanel.MineDragReceiver.PutObject(minePanel.DraggableProductItems[0]);
			PlayerLoopHost.Advance(0.5f);
			Done(22);
			Assert.Equal((int)StepType.CollectTwoIron, ServerStep);
			PassTime(5);
			Replic();
			foreach (var _ in new[] { 1, 2 })
			{
				PlayerLoopHost.Advance(2.5f);
				// First, not Single: two of the mine's bubbles can show at once, and one is tapped
				// per pass.
				Get<AllaVex.Engine.UI.IWorldSpaceCanvas>().ReadyProudctsController.ItemContainer.CurrentItems.Cast<ReadyProductItem>()
					.First(b => b.MapObjectView == mineView).OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
			}
			Done(23);
			Assert.Equal((int)StepType.BuildMetalBarsFactory, ServerStep);

			// the metal bars factory: the HUD's industry build button (the shop on its metal tab), built at its marked place
			BuildFromShop(97, TutorialConst.MetalBarsFactoryPos, 24, true);
			Assert.Equal((int)StepType.FastFinishBuildMetalBarsFactory, ServerStep);
			PlayerLoopHost.Advance(2f);
			// The factory stands on the industry map, so that map is passed instead of the town.
			FastFinish(97, 25, heavy);
			Assert.Equal((int)StepType.ChangeSolarPanelAoe, ServerStep);
			var levelUp = UIManager.GetPanel<AllaVex.Engine.UI.Views.LevelUpPanel.LevelUpPanelView>(); // its experience: the next level
			Assert.True(levelUp.Visible);
			Click(levelUp.CloseButton);

			// the factory's power: after the step's wait, its attention's popup pressed, a tap on the power plant, its area's
			// bottom-right toggle
			PassTime(2);
			PlayerLoopHost.Advance(1f);
			var factoryView = (AllaVex.Engine.BuildingSystem.MapObjects.FactoryMapObjectView)heavy.GetMapObjectById(heavy.CityMapModel.FindMapObject(MapObjectintTypes.Factory).MapID);
			Click(factoryView.GetAttentionGameObject().GetComponent<AllaVex.Engine.UI.Views.WorldSpaceUI.BuildingStatesAttentionView>().ShortPopup.GetComponent<Button>());
			PlayerLoopHost.Advance(2.5f);
			Tap(heavy.GetMapObjectById(heavy.CityMapModel.FindMapObject(MapObjectintTypes.PowerPlant).MapID));
			PlayerLoopHost.Advance(0.5f);
			UIManager.GetPanel<AllaVex.Engine.UI.Views.Energy.EnergyLayoutPanelView>().GetToggleFor(AllaVex.GameLogic.BuildingSystem.MapObjects.AoeLayout.BottomRight).isOn = true;
			Done(26);
			Assert.Equal((int)StepType.StartProduceMetalBar, ServerStep);

			// the metal bar: after the step's wait, a tap on the factory (its panel), the iron's bar dropped on it; its time passes;
			// its bubble tapped
			PassTime(1);
			PlayerLoopHost.Advance(2f);
			factoryView = (AllaVex.Engine.BuildingSystem.MapObjects.FactoryMapObjectView)heavy.GetMapObjectById(factoryView.MapObjectModel.MapID);
			Tap(factoryView);
			PlayerLoopHost.Advance(0.5f);
			var factoryPanel = UIManager.GetPanel<AllaVex.Engine.UI.Views.FactoryPanelView.FactoryPanelView>();
			factoryPanel.FactoryDragReceiver.PutObject(factoryPanel.DraggableProductItems[0]);
			PlayerLoopHost.Advance(0.5f);
			PassTime(5);
			Done(27);
			Assert.Equal((int)StepType.CollectMetalbar, ServerStep);
			PlayerLoopHost.Advance(2.5f);
			Get<AllaVex.Engine.UI.IWorldSpaceCanvas>().ReadyProudctsController.ItemContainer.CurrentItems.Cast<ReadyProductItem>()
				.First(b => b.MapObjectView == factoryView).OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
			Done(28);
			Assert.Equal((int)StepType.UpgradeThirdResidental, ServerStep);

			// the third dwelling's next level: two replics (a tap each; the camera flies on the wall clock), a tap on it, its
			// panel's upgrade button, its iron dropped
			Replic();
			PlayerLoopHost.Advance(5f);
			Replic();
			PlayerLoopHost.Advance(5f);
			Tap(town.GetMapObjectById(new Id<AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject>(GameState.Int(third["building_map_id"]))));
			PlayerLoopHost.Advance(0.5f);
			Click(UIManager.GetPanel<DwellingPanelView>().UpgradeButton);
			PlayerLoopHost.Advance(0.5f);
			PassTime(1);
			UIManager.GetPanel<UpgradeWithProductsPanelView>().DragReceiver.PutObject(UIManager.GetPanel<UpgradeWithProductsPanelView>().UpgradeItems[0]);
			PlayerLoopHost.Advance(0.5f);
			Done(29);
			Assert.True(PlayerLoopHost.RunUntil(() => GameState.Int(third["building_level"]) == 2, 10));
			Assert.Equal((int)StepType.Congrats, ServerStep);
			// an hour passes: the city hall's taxes (the second goal asks for them), which the city learns of when the third
			// dwelling's upgrade ends (its population grows), collected on the HUD's population tooltip
			PassTime(3600);
			Assert.True(PlayerLoopHost.RunUntil(() => Get<IPlayerProfile>().UserCity.CityTaxes.IsReadyToCollect, 20));
			// Found before the tooltip opens; the true argument includes inactive children.
			var collectTaxes = hud.GetComponentInChildren<HudTooltipPopulation>(true).transform.Find("_collectButton").GetComponent<Button>();
			Click(hud.transform.Find("PopulationButton").GetComponent<Button>());
			Click(collectTaxes);
			PlayerLoopHost.Advance(0.5f);

			// the congratulations (a tap); the second goal's rewards: the replic (a tap), a tap on the quests building, the goal's
			// collect button, the box's claim button: the tutorial ends
			Replic();
			Done(30);
			Replic();
			PassTime(3);
			Tap(town.GetMapObjectById(town.CityMapModel.FindMapObject(MapObjectintTypes.Quests).MapID));
			PlayerLoopHost.Advance(0.5f);
			Assert.True(questsPanel.GetQuestItem(TutorialConst.QuestSecondGoalID).CollectButton.interactable); // achieved
			Click(questsPanel.GetQuestItem(TutorialConst.QuestSecondGoalID).CollectButton);
			PassTime(2);
			Click(UIManager.GetPanel<RewardBoxPopupView>().ClaimButton);
			Done(31);
			Assert.True(PlayerLoopHost.RunUntil(() => tutorial.IsTutorialCompleted, 10));
			Assert.Equal((int)StepType.TutorialFinished, ServerStep);
			Assert.Equal(GameState.QuestCompleted, StoredQuestStatus(2));
			// its constructions (5 s each in the tutorial) gave their experience on both sides
			Assert.Equal(Get<IPlayerProfile>().CurrentLevelData.CurrentExp, GameState.Int(_server.State.Profile["experience"]));
			Assert.Equal(Get<IPlayerProfile>().CurrentLevelData.CurrentLevel, GameState.Int(_server.State.Profile["level"]));
			Assert.Equal(Get<IPlayerProfile>().PlayerResources.HardCurrency, GameState.Int(_server.State.Profile["premium_coins"]));
			Assert.False(((PopupsManager)Get<IPopupManager>()).Get<PopupView>().Visible); // no request was refused
		}

		[Fact]
		public void WhileAStepRunsOnlyWhatItApprovesIsAllowed()
		{
			Assert.True(Start((int)StepType.BuildRoadForCityHall));
			var tutorial = Get<IHardTutorial>();

			// At the road step, only the road's cells are approved for roads, while buildings may
			// go anywhere.
			Assert.True(tutorial.IsRoadApprovedByTutorial(TutorialConst.RoadToCityHall[0]));
			Assert.False(tutorial.IsRoadApprovedByTutorial(new Vector2F(0, 0)));
			Assert.True(tutorial.IsBuildingApprovedByTutorial(new Vector2F(0, 0)));

			// Completes the step as its view would, without its actions.
			_started[0].Complete();
			Assert.True(PlayerLoopHost.RunUntil(() => tutorial.CurrentStep == StepType.MoveWarehouseToRoad, 10));

			// the warehouse may only go to its place; the road is free now
			Assert.True(tutorial.IsBuildingApprovedByTutorial(TutorialConst.WarehousePos));
			// One cell beside the marked place is already refused: the warehouse's place is exact.
			Assert.False(tutorial.IsBuildingApprovedByTutorial(TutorialConst.WarehousePos + new Vector2F(1, 0)));
			Assert.True(tutorial.IsRoadApprovedByTutorial(new Vector2F(0, 0)));
		}

		[Fact]
		public void APlayerWhoseTutorialIsDoneDoesNotSeeItAgain()
		{
			Assert.True(Start((int)StepType.TutorialFinished));

			Assert.True(Get<IHardTutorial>().IsTutorialCompleted);
			Assert.Empty(_started);
			Assert.Equal((int)StepType.TutorialFinished, ServerStep);
			Assert.False(((Component)Get<ITutorialViewSharedControls>()).transform.Find("_skipTutorialButton").gameObject.activeSelf); // no skip button
		}

		[Theory]
		[InlineData(StepType.MoveWarehouseToRoad)]
		[InlineData(StepType.FastFinishBuildResidental)]
		public void SkippingTheTutorialAtAStepEndsItOnTheServer(StepType step)
		{
			// the warehouse's step skipped before the warehouse was ever held
			Assert.True(Start((int)step));
			// The skip button needs this setting on.
			Assert.True(Get<IBuildSettings>().AllowSkipTutorial);
			var finished = false;
			Get<SignalOnFinishTutorial>().AddOnce(() => finished = true);
			var skip = ((Component)Get<ITutorialViewSharedControls>()).transform.Find("_skipTutorialButton").gameObject;
			Assert.True(PlayerLoopHost.RunUntil(() => skip.activeSelf, 10));
			PlayerLoopHost.Advance(0.5f);

			Click(skip.GetComponent<Button>());

			Assert.True(PlayerLoopHost.RunUntil(() => finished, 10));
			Assert.False(skip.activeSelf);
			// Only the step the player started at ever starts; the skip does not begin the next.
			Assert.Equal(step, Assert.Single(_started).Step);
			Assert.True(Get<IHardTutorial>().IsTutorialCompleted);
			Assert.Equal((int)StepType.TutorialFinished, ServerStep);
		}

		[Fact]
		public void ANewPlayerSkipsTheStorylineWhereTheBuildSettingsSaySo()
		{
			Assert.True(Start((int)StepType.None));

			Assert.True(Get<IBuildSettings>().SkipStoryline);
			Assert.Equal(0, _storylinePlayed);
			// The server moves to InitilizationTutorial while the client starts the road step,
			// with no storyline in between.
			Assert.True(PlayerLoopHost.RunUntil(() => ServerStep == (int)StepType.InitilizationTutorial, 10));
			Assert.Equal(StepType.BuildRoadForCityHall, Assert.Single(_started).Step);
		}

		[Fact]
		public void ASoftTutorialLaunchedByItsTypeRunsItsCompletionIsReportedAndItIsNotLaunchedAgain()
		{
			Assert.True(Start((int)StepType.TutorialFinished));
			var profile = Get<IPlayerProfile>();
			var completed = new List<SoftTutorialType>();
			Get<SignalSoftTutorialCompleted>().AddListener(completed.Add);
			var casino = ((int)SoftTutorialType.Casino).ToString();
			// the developers' builds (AllowSkipTutorial) launch no soft tutorial
			Get<SignalLaunchSoftTutorial>().Dispatch(SoftTutorialType.Casino, false);
			PlayerLoopHost.Advance(0.5f);
			Assert.Empty(completed);
			Get<IBuildSettings>().AllowSkipTutorial = false;

			// the casino's view (in the scene) leads it from the part the player has reached (its saved step): after the
			// last part, the tutorial ends once the panels are closed
			Get<IGamePrefs>().SetInt("SoftTutorialStep.Casino", 4);
			Get<SignalLaunchSoftTutorial>().Dispatch(SoftTutorialType.Casino, false);
			// Waits for the server's soft_tutorial entry under the casino's key, which is the
			// type's number as text.
			Assert.True(PlayerLoopHost.RunUntil(() => _server.State.Profile["soft_tutorial"]?[casino] != null, 10));

			Assert.Equal(new[] { SoftTutorialType.Casino }, completed);
			Assert.Equal(1, GameState.Int(_server.State.Profile["soft_tutorial"][casino]));
			Assert.False(profile.IsAllowToLaunchSoftTutorial(SoftTutorialType.Casino));
			// Completion is kept per type, so another soft tutorial may still launch.
			Assert.True(profile.IsAllowToLaunchSoftTutorial(SoftTutorialType.PlantWheat));
			Get<SignalLaunchSoftTutorial>().Dispatch(SoftTutorialType.Casino, false);
			PlayerLoopHost.Advance(0.5f);
			Assert.Single(completed);
		}

		[Fact]
		public void TheHintsSystemPicksAHintOfTheBalanceAndLaunchesIt()
		{
			Assert.True(Start((int)StepType.TutorialFinished));
			var launched = new List<IHint>();
			Get<SignalLaunchHint>().AddListener((hint, done) =>
			{
				launched.Add(hint);
				done(false);
			});

			Assert.True(PlayerLoopHost.RunUntil(() => launched.Count > 0, 20));
			var first = launched[0];
			Assert.NotNull(first.BalanceData);
			Assert.Equal(first.HintType, first.BalanceData.HintType);
			// The PlayerPrefs key Hint_{type}_Calls counts the hint's launches; it is at least one
			// after the first.
			Assert.True(PlayerPrefs.GetInt($"Hint_{first.HintType}_Calls") >= 1);
		}

		[Fact]
		public void ALaunchedHintRingsOnTheHintPanelWhoseGoToLeadsTheHintOn()
		{
			// the player's factory 41 in the heavy industry is without power
			Assert.True(Start((int)StepType.TutorialFinished));
			var panel = UnityEngine.Object.FindObjectOfType<HintPanelView>();
			var goTo = 0;
			Get<SignalOnHintGoToButtonClicked>().AddListener(() => goTo++);
			Assert.True(PlayerLoopHost.RunUntil(() => Get<IHintsSystem>().IsSomeHintNowWorking, 20));
			PlayerLoopHost.Advance(1); // the hint's view waits for the go-to

			// the phone rings; picked up, it tells the hint (the player's building lacks power) with its go-to
			Assert.Equal(HintType.YouNeedElectricity, Get<IHintsSystem>().CurrentHint.HintType);
			Assert.Equal(41, Get<IHintsSystem>().CurrentHint.TroubleBuildingID.Value);
			Assert.True(panel.GoToButtonEnable);
			var info = panel.transform.Find("_infoPanel").gameObject;
			Assert.True(panel.transform.Find("_phoneCallsImage").gameObject.activeSelf);
			Click(panel.transform.Find("_buttonHint").GetComponent<Button>()); // the phone
			Assert.True(info.activeSelf);

			Click(panel.transform.Find("_goToButton").GetComponent<Button>());
			PlayerLoopHost.Advance(3);
			Assert.Equal(1, goTo);
			Assert.False(info.activeSelf);
			Assert.True(Get<IHintsSystem>().IsSomeHintNowWorking);
			// the camera flies to the factory (the ground under the view's centre: its corner past its size, on the industry's map)
			var camera = Camera.main.transform;
			// This is where the camera's forward ray meets the plane y = 0: the ray runs
			// position.y / -forward.y units. For example, a camera 10 high with forward.y of -0.5
			// travels 20 units. Subtracting the industry map's position gives the point in that
			// map's cells.
			var ground = camera.position + camera.forward * (camera.position.y / -camera.forward.y)
				- Get<IGameManager>().GetMapView(new Id<IBusinessSector>(3)).transform.position;
			var factory = Get<IGameManager>().GetMap(new Id<IBusinessSector>(3)).GetMapObjectById(new Id<AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject>(41));
			// The camera is expected over the factory's far corner (its position plus its size),
			// to one decimal place.
			Assert.Equal(factory.MapPosition.X + factory.Dimensions.X, ground.x, 1);
			Assert.Equal(factory.MapPosition.Y + factory.Dimensions.Y, ground.z, 1);

			// the industry's build button that the hint points at: its shop opens on the energy tab, with the power plant
			Click(UIManager.GetPanel<HudView>().ButtonIndustrial);
			var shop = UIManager.GetPanel<BuildingsShopPanelView>();
			Assert.True(PlayerLoopHost.RunUntil(() => shop.Visible, 5));
			var tabs = shop.SectorDependencieses.Single(d => d.SectorType == BusinessSectorsTypes.HeavyIndustry).CategoriesFilter;
			// Exactly one tab is on: energy.
			Assert.Equal(new[] { BuildingsCategories.Energy }, tabs.Filters.Where(f => f.Toggle.isOn).Select(f => f.BuildingsCategory));
			Assert.Equal(new[] { 120 }, shop.BuildingsContainer.CurrentItems.Cast<BuildingItem>().Select(i => i.CurrentMapObject.ObjectTypeID.Value));
		}

		[Fact]
		public void NoHintShowsWhileTheHardTutorialRuns()
		{
			Assert.True(Start((int)StepType.BuildRoadForCityHall));
			var launched = 0;
			// done is never called here; the count alone must stay zero.
			Get<SignalLaunchHint>().AddListener((hint, done) => launched++);

			PlayerLoopHost.Advance(15);

			Assert.Equal(0, launched);
			Assert.False(Get<IHintsSystem>().IsSomeHintNowWorking);
		}
	}
}
