using System.Text.Json.Nodes;
using AllaVex.Engine.UI.Extensions.BuildingsShopPanel;
using AllaVex.Engine.UI.Extensions.UISignals;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.Engine.UI.Views.SettingsPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Controllers;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using AllaVex.GameServer;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.UpgradePanel;
using Assets.Scripts.Engine.UI.Views.Warehouse;
using AllaVex.GameLogic.Upgrade;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The city's jobs: building, roads, moving, upgrading, sub-sectors, taxes, renaming, the camera.</summary>
	[Collection("GameServer")]
	public class CityTests : GameTest
	{
		private const int Dwelling = 142, Road = 1, PowerPlant = 160, Entertainment = 170;
		public CityTests(GameServerFixture server) : base(server)
		{
			DailyBonusTakenToday(); // its panel would hold the map's input
		}

		private static ICityMap Town => Get<IGameManager>().GetMap(new Id<IBusinessSector>(1));
		private static IPlayerResources Resources => Get<IPlayerProfile>().PlayerResources;
		private JsonObject Stored(int mapId) => _server.State.FindMapObject(mapId);

		/// <summary>What the building constructor does when the player confirms a building of the shop on the map.</summary>
		private static IMapObject Place(int type, int x, int y)
		{
			var model = Get<IMapObjectsGenerator>().GetMapObjectModel(new Id<IMapObjectType>(type), 0);
			model.MapID = new Id<IMapObject>(-1);
			model.SectorId = new Id<IBusinessSector>(1);
			Town.MountObject(model, new Vector2F(x, y));
			return model;
		}

		/// <summary>The HUD's town build button (unless the shop is open), the tab of the shown sector, the building's buy button
		/// in the shop, the building dragged over the cell (its centre), the confirm panel's build button if it is interactable
		/// there; false where it is not.</summary>
		private static bool BuyAndPlace(int type, BuildingsCategories tab, int x, int y, bool shopOpen = false)
		{
			if (!shopOpen)
			{
				Click(UIManager.GetPanel<HudView>().ButtonCity);
			}
			var shop = UIManager.GetPanel<BuildingsShopPanelView>();
			Click(Tab(shop.SectorDependencieses.Single(d => d.CategoriesFilter.gameObject.activeInHierarchy).SectorType, tab));
			BuildingItem item = null;
			Assert.True(PlayerLoopHost.RunUntil(() => (item = shop.BuildingsContainer.CurrentItems.Cast<BuildingItem>()
				.SingleOrDefault(i => i.CurrentMapObject.ObjectTypeID.Value == type)) != null, 10));
			Click(item.GetBuyButtonGameObject().GetComponent<Button>());
			PlayerLoopHost.Advance(0.1f);
			var selected = Get<IGameManager>().CurrentSelectedObjectView;
			if (selected == null)
			{
				return false;
			}
			var from = ScreenPoint(selected);
			var to = Camera.main.WorldToScreenPoint(selected.transform.parent.TransformPoint(new Vector3(x, 0, y)));
			Swipe(from, (from + to) / 2, to, to);
			PlayerLoopHost.Advance(0.1f);
			var confirm = UIManager.GetPanel<ConstractConfirmPanelView>();
			if (!confirm.BuildButton.interactable)
			{
				return false;
			}
			Click(confirm.BuildButton);
			return true;
		}

		/// <summary>The shop's tab of a sector's category.</summary>
		private static Toggle Tab(BusinessSectorsTypes sector, BuildingsCategories category) => UIManager.GetPanel<BuildingsShopPanelView>()
			.SectorDependencieses.Single(d => d.SectorType == sector).CategoriesFilter.Filters.Single(f => f.BuildingsCategory == category).Toggle;

		[Fact]
		public void ABuildingOfTheShopIsBuiltOnFreeCellsAndFinishedWhenItsTimeHasPassed()
		{
			Assert.True(Start());
			var coins = Resources.SoftCurrency;
			var experience = Get<IPlayerProfile>().CurrentLevelData.CurrentExp;
			var count = _server.State.Map(1)["map_buildings"].AsArray().Count;
			var hall = Town.FindMapObject(MapObjectintTypes.CityHall);

			// the town's shop (the HUD's town build button): a press on a tab lists its buildings alone
			Click(UIManager.GetPanel<HudView>().ButtonCity);
			var shop = UIManager.GetPanel<BuildingsShopPanelView>();
			int[] Listed() => shop.BuildingsContainer.CurrentItems.Cast<BuildingItem>().Select(i => i.CurrentMapObject.ObjectTypeID.Value).OrderBy(i => i).ToArray();
			Click(Tab(BusinessSectorsTypes.Town, BuildingsCategories.Entertaiment));
			Assert.Equal(new[] { 63, Entertainment }, Listed()); // the cinema, the park
			Click(Tab(BusinessSectorsTypes.Town, BuildingsCategories.Energy));
			Assert.Equal(new[] { PowerPlant }, Listed());

			// not on the city hall: the confirm panel's build button stays disabled
			Assert.False(BuyAndPlace(PowerPlant, BuildingsCategories.Energy, (int)hall.MapPosition.X + 2, (int)hall.MapPosition.Y + 2, shopOpen: true));
			Click(UIManager.GetPanel<ConstractConfirmPanelView>().transform.Find("CancelButton").GetComponent<Button>()); // the building taken back
			Assert.True(BuyAndPlace(PowerPlant, BuildingsCategories.Energy, 23, 23));
			IMapObject plant = null;
			Assert.True(PlayerLoopHost.RunUntil(() => (plant = Town.GetMapObjectByPosition(new Vector2F(22, 22)))?.MapID.Value > 0, 10));

			var stored = Stored(plant.MapID.Value);
			Assert.Equal((22, 22), (GameState.Int(stored["building_position"]["x"]), GameState.Int(stored["building_position"]["y"])));
			Assert.Equal(count + 1, _server.State.Map(1)["map_buildings"].AsArray().Count);
			Assert.Equal(coins - 150, GameState.Int(_server.State.Profile["nano_coins"]));
			Assert.Equal(coins - 150, Resources.SoftCurrency);
			Assert.False(plant.IsConstructed);

			_server.State.AdvanceTime(30);
			Assert.True(PlayerLoopHost.RunUntil(() => plant.IsConstructed && ((MapBuilding)plant).IsVerificated, 40));
			Assert.Equal(-1, GameState.Int(_server.State.View(stored)["building_build_time"]));
			Assert.Equal(experience + 10, Get<IPlayerProfile>().CurrentLevelData.CurrentExp); // its user_exp_for_up, on both sides
			Assert.Equal(experience + 10, GameState.Int(_server.State.Profile["experience"]));

			// the heavy industry's shop (the HUD's industry build button): a press on a tab lists its buildings alone
			Click(UIManager.GetPanel<HudView>().ButtonIndustrial);
			PlayerLoopHost.Advance(4f); // the camera flies to the industry
			var tabs = shop.SectorDependencieses.Single(d => d.SectorType == BusinessSectorsTypes.HeavyIndustry).CategoriesFilter;
			Click(Tab(BusinessSectorsTypes.HeavyIndustry, BuildingsCategories.Metal));
			Assert.Equal(new[] { BuildingsCategories.Metal }, tabs.Filters.Where(f => f.Toggle.isOn).Select(f => f.BuildingsCategory));
			Assert.Equal(new[] { 97 }, Listed()); // the metal bars factory
			Click(Tab(BusinessSectorsTypes.HeavyIndustry, BuildingsCategories.Factories));
			Assert.Equal(new[] { BuildingsCategories.Factories }, tabs.Filters.Where(f => f.Toggle.isOn).Select(f => f.BuildingsCategory));
			Assert.Equal(new[] { 105 }, Listed()); // the mine
			Click(Tab(BusinessSectorsTypes.HeavyIndustry, BuildingsCategories.Energy));
			Assert.Equal(new[] { 120 }, Listed()); // the power plant

			// the power plant bought from its tab and built, away from the other buildings: the map's power recounted, the mine
			// keeps its own plant's power
			var industry = Get<IGameManager>().GetMap(new Id<IBusinessSector>(3));
			Assert.True(BuyAndPlace(120, BuildingsCategories.Energy, 16, 14, shopOpen: true));
			Assert.True(PlayerLoopHost.RunUntil(() => (plant = industry.GetMapObjectByPosition(new Vector2F(15, 13)))?.MapID.Value > 0, 10));
			PassTime(60);
			Assert.True(PlayerLoopHost.RunUntil(() => plant.IsConstructed && ((MapBuilding)plant).IsVerificated, 10));
			Assert.True(((MapBuilding)industry.GetMapObjectById(new Id<IMapObject>(50))).IsFunctional());
			Assert.True(Stored(50)["energy"].GetValue<bool>());
		}

		[Fact]
		public void ABuildingOfTheShopWithoutTheMoneyIsRefused()
		{
			_server.State.Profile["nano_coins"] = 50;
			Assert.True(Start());
			var count = _server.State.Map(1)["map_buildings"].AsArray().Count;

			Assert.False(BuyAndPlace(PowerPlant, BuildingsCategories.Energy, 23, 23));
			Assert.True(UIManager.GetPanel<NotEnoughMoneyPopupView>().Visible);
			PlayerLoopHost.Advance(1f);
			Assert.Equal(count, _server.State.Map(1)["map_buildings"].AsArray().Count);
			Assert.Equal(50, GameState.Int(_server.State.Profile["nano_coins"]));

			// the popup closed, the shop's bank buttons lead to the bank: its coins' tab, its premium coins' one (the billing not supported)
			Click(UIManager.GetPanel<NotEnoughMoneyPopupView>().transform.Find("CloseButton").GetComponent<Button>());
			foreach (var bank in new[] { "SoftBankButton", "PremiumBankButton" })
			{
				Click(UIManager.GetPanel<HudView>().ButtonCity);
				Click(UIManager.GetPanel<BuildingsShopPanelView>().transform.Find(bank).GetComponent<Button>());
			}
			Assert.True(UIManager.GetPanel<Assets.Scripts.Engine.UI.Views.Bank.Tabs.SoftTabView>().Visible);
			Assert.True(((PopupsManager)Get<IPopupManager>()).Get<PopupView>().Visible);
			Assert.False(UIManager.GetPanel<BuildingsShopPanelView>().Visible);
		}

		[Fact]
		public void ABuildingUnderConstructionIsFinishedAtOnceByTheProgressBarsSpeedUpButton()
		{
			Assert.True(Start());
			var premium = Resources.HardCurrency;
			Assert.True(BuyAndPlace(Dwelling, BuildingsCategories.Residential, 24, 24));
			MapBuilding house = null;
			Assert.True(PlayerLoopHost.RunUntil(() => (house = (MapBuilding)Town.GetMapObjectByPosition(new Vector2F(22, 22)))?.MapID.Value > 0, 10));
			var price = house.CurrentSkipPrice;
			Assert.True(price > 0);

			// a tap on the building shows its progress bar's speed-up button; the buy popup asks, its yes button pays
			var view = Get<IGameManager>().GetMapView(house.SectorId).GetMapObjectById(house.MapID);
			Tap(view);
			var bar = view.ProgressBarComponent.ConstructionProgressBar;
			Assert.True(bar.SpeedUpButton.gameObject.activeInHierarchy);
			Assert.Equal(price.ToString(), bar.SpeedUpButton.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
			Click(bar.SpeedUpButton.GetComponent<Button>());
			var popup = UIManager.GetPanel<BuyPopupView>();
			Assert.True(popup.Visible);
			Click(popup.YesButton);
			Assert.True(PlayerLoopHost.RunUntil(() => house.IsVerificated && house.IsConstructed, 10));

			Assert.Equal(premium - price, Resources.HardCurrency);
			Assert.Equal(premium - price, GameState.Int(_server.State.Profile["premium_coins"]));
			Assert.Null(Stored(house.MapID.Value)["_build_end"]);
		}

		[Fact]
		public void WithoutThePremiumCoinsTheSpeedUpButtonShowsTheNotEnoughMoneyPopup()
		{
			_server.State.Profile["premium_coins"] = 0;
			Assert.True(Start());
			Assert.True(BuyAndPlace(Dwelling, BuildingsCategories.Residential, 24, 24));
			MapBuilding house = null;
			Assert.True(PlayerLoopHost.RunUntil(() => (house = (MapBuilding)Town.GetMapObjectByPosition(new Vector2F(22, 22)))?.MapID.Value > 0, 10));

			var view = Get<IGameManager>().GetMapView(house.SectorId).GetMapObjectById(house.MapID);
			Tap(view);
			Click(view.ProgressBarComponent.ConstructionProgressBar.SpeedUpButton.GetComponent<Button>());
			Assert.True(UIManager.GetPanel<NotEnoughMoneyPopupView>().Visible);
			Assert.False(UIManager.GetPanel<BuyPopupView>().Visible);
			PlayerLoopHost.Advance(1f);
			Assert.False(house.IsConstructed);
			Assert.NotNull(Stored(house.MapID.Value)["_build_end"]);
		}

		[Fact]
		public void RoadsAreBuiltAndDeletedByTheHudsRoadButtonsAndJoinABuildingToTheMainRoad()
		{
			_server.State.FindMapObject(41)["energy"] = true; // the industry's unpowered factory powered: the hints drawn first are the roads' alone
			Assert.True(Start());
			var coins = Resources.SoftCurrency;
			var hud = UIManager.GetPanel<HudView>();
			var confirm = UIManager.GetPanel<ConstractConfirmPanelView>();
			var town = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(1));
			var station = Town.FindMapObject(MapObjectintTypes.SupplyFood); // at (16, 5), its road below it off the street (x 10)
			Vector3 Screen(CityMapView map, int x, int y) => Camera.main.WorldToScreenPoint(map.transform.position + new Vector3(x + 0.5f, 0f, y + 0.5f));
			List<JsonNode> Roads() => _server.State.Map(1)["map_buildings"].AsArray().Where(b => GameState.Int(b["building_position"]["y"]) == 4
				&& GameState.Int(b["building_position"]["x"]) > 10).ToList();

			// zoomed out (the wheel), the road button, its remove button: the town's entry (the main road) is not taken; a tap on
			// the station's road takes its straight segment (up to the turn), build: the station alone is left without a road
			Wheel(1000f);
			Click(hud.ButtonRoad);
			Click(hud.transform.Find("_removeRoadImage").GetComponent<Button>());
			var entry = town.GetMapObjectByPosition(new Vector2(10, 0));
			Tap(entry);
			Assert.False(entry.SelectComponent.IsSelected);
			Tap(town.GetMapObjectByPosition(new Vector2(16, 8)));
			Assert.True(PlayerLoopHost.RunUntil(() => confirm.Visible && confirm.BuildButton.interactable, 10));
			Click(confirm.BuildButton);
			Assert.True(PlayerLoopHost.RunUntil(() => !station.IsConnectedToGeneralRoad, 10)); // the server's answer
			Assert.False(Stored(station.MapID.Value)["exit_to_main_road"].GetValue<bool>());
			Assert.Null(Town.GetMapObjectByPosition(new Vector2F(16, 7)));
			Assert.NotNull(Town.GetMapObjectByPosition(new Vector2F(16, 9)));
			Assert.All(new[] { 3, 62 }, id => Assert.True(Town.GetMapObjectById(new Id<IMapObject>(id)).IsConnectedToGeneralRoad)); // the dwelling, the cinema

			// a building left without a road (of those the stand-in's answers name): the hint's phone rings; picked up, its go-to
			// leads the camera to the building (the ground under the view's centre: its corner past its size)
			var hints = Get<IHintsSystem>();
			Assert.True(PlayerLoopHost.RunUntil(() => hints.IsSomeHintNowWorking && hints.CurrentHint.HintType == HintType.ShouldConnectBuildingToMainRoad, 20));
			var unjoined = Town.GetMapObjectById(hints.CurrentHint.TroubleBuildingID);
			Assert.Same(station, unjoined);
			PlayerLoopHost.Advance(1); // the hint's view waits for the go-to
			var hintPanel = UnityEngine.Object.FindObjectOfType<HintPanelView>();
			Click(hintPanel.transform.Find("_buttonHint").GetComponent<Button>());
			Click(hintPanel.transform.Find("_goToButton").GetComponent<Button>());
			PlayerLoopHost.Advance(3f); // the building shown
			var camera = Camera.main.transform;
			var ground = camera.position + camera.forward * (camera.position.y / -camera.forward.y);
			Assert.Equal(unjoined.MapPosition.X + unjoined.Dimensions.X, ground.x, 1);
			Assert.Equal(unjoined.MapPosition.Y + unjoined.Dimensions.Y, ground.z, 1);

			// its add button, a road drawn from the street to the station (a touch, a swipe), build: the station is joined again
			Click(hud.ButtonRoadAdd);
			Swipe(Screen(town, 11, 4), Screen(town, 16, 4), Screen(town, 16, 4));
			Assert.True(PlayerLoopHost.RunUntil(() => confirm.BuildButton.interactable, 10));
			Click(confirm.BuildButton);
			Assert.True(PlayerLoopHost.RunUntil(() => Town.GetMapObjectByPosition(new Vector2F(16, 4))?.MapID.Value > 0, 10)); // the server's answer
			Assert.Equal(6, Roads().Count);
			Assert.All(Roads(), r => Assert.Equal(GameState.Road, GameState.Int(r["building_logic_type"])));
			Assert.Equal(coins - 60, GameState.Int(_server.State.Profile["nano_coins"]));
			Assert.True(station.IsConnectedToGeneralRoad);
			Assert.True(Stored(station.MapID.Value)["exit_to_main_road"].GetValue<bool>());
			Assert.False(Stored(51)["exit_to_main_road"].GetValue<bool>()); // the laboratory, far from any road

			// a road built in the heavy industry too (beside its street's end); then each building that needs a road opens its
			// panel on a tap, in both sectors, and again after a restart
			var heavy = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(3));
			var heavyBuildings = _server.State.Map(3)["map_buildings"].AsArray().Count;
			PlayerLoopHost.Advance(0.5f);
			Click(hud.ButtonRoadAdd);
			Swipe(Screen(heavy, 20, 4), Screen(heavy, 22, 4), Screen(heavy, 22, 4));
			Assert.True(PlayerLoopHost.RunUntil(() => confirm.BuildButton.interactable, 10));
			Click(confirm.BuildButton);
			Assert.True(PlayerLoopHost.RunUntil(() => _server.State.Map(3)["map_buildings"].AsArray().Count == heavyBuildings + 3, 10));
			void Open(CityMapView map, int id, UIPanelView panel)
			{
				PlayerLoopHost.Advance(0.5f);
				Tap(map.GetMapObjectById(new Id<IMapObject>(id)));
				Assert.True(panel.Visible, panel.name + " is shown");
				PressBack();
			}
			foreach (var restarted in new[] { false, true })
			{
				if (restarted)
				{
					PlayerLoopHost.Reset();
					Assert.True(Start());
				}
				town = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(1));
				heavy = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(3));
				Open(town, 30, UIManager.GetPanel<AllaVex.GameLogic.FoodSupply.FoodSupplyPanelView>());
				Open(town, 62, UIManager.GetPanel<AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel.CinemaPanelView>());
				Open(heavy, 41, UIManager.GetPanel<AllaVex.Engine.UI.Views.FactoryPanelView.FactoryPanelView>());
				Open(heavy, 50, UIManager.GetPanel<AllaVex.GameLogic.MinePanel.MinePanelView>());
			}
		}

		[Fact]
		public void AMapObjectIsMovedAndOneRemoved()
		{
			Assert.True(Start());
			var station = (ISupplyFoodMapBuilding)Town.FindMapObject(MapObjectintTypes.SupplyFood); // at (16, 5), covering the dwelling
			var house = (IDwellingHouseMapObject)Town.FindMapObject(MapObjectintTypes.DwellingHouse);
			var old = station.MapPosition;
			var moved = new List<IMapObject>();
			Get<SignalOnMovedMapObjectOnServer>().AddListener(moved.Add);

			// the player zooms out, holds the station (a long tap selects it and turns building mode on), drags it low on the screen,
			// presses it again where it was left (lifted over the map while it moves) and drags it on, away from the dwelling, and
			// confirms on the confirm panel
			Wheel(1000f);
			var view = Get<IGameManager>().GetMapView(station.SectorId).GetMapObjectById(station.MapID);
			Vector3 Over(int x, int y) => Camera.main.WorldToScreenPoint(view.transform.parent.TransformPoint(new Vector3(x, 0, y)));
			var from = ScreenPoint(view);
			LongTapAndDrag(view, (from + Over(1, 5)) / 2, Over(1, 5), Over(1, 5));
			Swipe(ScreenPoint(view), Over(28, 13), Over(28, 13)); // over cell (27, 12), the centre of its 2x2
			var confirm = UIManager.GetPanel<AllaVex.Engine.UI.Views.ConstractConfirmPanel.ConstractConfirmPanelView>();
			Assert.True(PlayerLoopHost.RunUntil(() => confirm.Visible && confirm.BuildButton.interactable, 10));
			Click(confirm.BuildButton);
			Assert.True(PlayerLoopHost.RunUntil(() => moved.Contains(station), 10)); // the server's answer read
			Assert.Equal(27, GameState.Int(Stored(station.MapID.Value)["building_position"]["x"]));
			Assert.Equal(12, GameState.Int(Stored(station.MapID.Value)["building_position"]["y"]));
			Assert.Same(station, Town.GetMapObjectByPosition(new Vector2F(28, 13)));
			Assert.Null(Town.GetMapObjectByPosition(old));
			Assert.Empty(station.CoveredBuildings); // the dwelling is out of its area now, on both sides
			Assert.Empty(house.FoodSupplyBuildings);
			Assert.Empty(Stored(house.MapID.Value)["food_supply_cover"].AsArray());

			var removed = new List<IMapObject>();
			Get<SignalOnMapObjectRemoved>().AddListener(removed.Add);
			Town.RemoveMapObjectById(station.MapID);
			Assert.Equal(new[] { station }, removed);
			Assert.Null(Town.GetMapObjectByPosition(new Vector2F(27, 12)));
			Assert.DoesNotContain(station, Town.MapObjects);
		}

		[Theory]
		[InlineData(1000, true)]
		[InlineData(100, false)] // too few coins: the plant shows no upgrade bubble; the warehouse's upgrade (300) shows the popup of the money missing
		public void ABuildingIsUpgradedForTheCoinsOfItsNextLevelByTheUpgradePanelsButton(int coins, bool upgraded)
		{
			_server.State.Profile["nano_coins"] = coins;
			Assert.True(Start());
			var plant = (MapBuilding)Get<IGameManager>().GetMap(new Id<IBusinessSector>(3)).FindMapObject(MapObjectintTypes.PowerPlant); // the heavy industry's
			var view = Get<IGameManager>().GetMapView(plant.SectorId).GetMapObjectById(plant.MapID);
			var building = upgraded ? plant : (MapBuilding)Town.FindMapObject(MapObjectintTypes.Warehouse);

			// a tap on its upgrade bubble (shown while the coins are enough): the building's view shows its upgrade panel; without
			// the coins, the HUD's warehouse button shows the warehouse's panel with its upgrade part; the panel's button
			Assert.Equal(upgraded, PlayerLoopHost.RunUntil(() => view.GetAttentionButton()?.IsActive() == true, 2));
			Click(upgraded ? view.GetAttentionButton() : UIManager.GetPanel<HudView>().transform.Find("_gameObjectWarehouseSlider").GetComponent<Button>());
			var panel = upgraded ? UIManager.GetPanel<UpgradePanelView>().transform : UIManager.GetPanel<WarehouseView>().transform.Find("_upgradePanel");
			Assert.True(panel.gameObject.activeInHierarchy);
			Assert.Equal(upgraded ? "400" : "300", panel.Find("_upgradeSoftCost").GetComponent<TMPro.TextMeshProUGUI>().text);
			Click(panel.Find("_buttonUpgradeSoft").GetComponent<Button>());
			Assert.Equal(upgraded, PlayerLoopHost.RunUntil(() => GameState.Int(Stored(building.MapID.Value)["building_level"]) == 1, 5));

			Assert.Equal(!upgraded, UIManager.GetPanel<NotEnoughMoneyPopupView>().Visible);
			Assert.Equal(upgraded ? 1 : 0, building.Level);
			Assert.Equal(upgraded ? coins - 400 : coins, Resources.SoftCurrency);
			Assert.Equal(upgraded ? coins - 400 : coins, GameState.Int(_server.State.Profile["nano_coins"]));
		}

		[Theory]
		[InlineData(1, true)]
		[InlineData(0, false)] // none: the panel shows the popup of the products missing
		public void ADwellingIsUpgradedForTheProductDroppedOnItsUpgradePanel(int have, bool upgraded)
		{
			_server.State.AddProduct(327, have);
			Assert.True(Start());
			var house = (MapBuilding)Town.FindMapObject(MapObjectintTypes.DwellingHouse);
			var coins = Resources.SoftCurrency;

			// a tap on the dwelling (level 0) shows its upgrade panel with products; its product slot dragged onto it (what the
			// drag's end does over it)
			Tap(Get<IGameManager>().GetMapView(house.SectorId).GetMapObjectById(house.MapID));
			var panel = UIManager.GetPanel<UpgradeWithProductsPanelView>();
			Assert.True(panel.gameObject.activeSelf);
			Assert.Equal(327, panel.UpgradeItems[0].CurrentProductForUpgrade.ProductID.Value);
			panel.DragReceiver.PutObject(panel.UpgradeItems[0]);
			Assert.Equal(upgraded, PlayerLoopHost.RunUntil(() => house.Level == 1, 5));

			Assert.Equal(!upgraded, UIManager.GetPanel<NotEnoughtResourcesPanel>().Visible);
			Assert.Equal(upgraded ? 1 : 0, GameState.Int(Stored(house.MapID.Value)["building_level"]));
			Assert.Null((_server.State.Profile["user_products"] as JsonObject)?["327"]);
			Assert.Equal(coins, GameState.Int(_server.State.Profile["nano_coins"]));
			Assert.Equal(coins, Resources.SoftCurrency);
		}

		[Theory]
		[InlineData(2, true)]
		[InlineData(1, false)] // too few: the panel shows the popup of the products missing
		public void ALockedBuildingIsRepairedForItsProductsByItsPanelsRepairButton(int have, bool repaired)
		{
			// the dwelling, locked (as the server sends it) until it is repaired for 2 of product 327 (the player has heavy
			// industry: its panel asks for the heavy industry's list)
			var stored = _server.State.FindMapObject(3);
			stored["lock"] = true;
			var wanted = new JsonArray(new JsonObject { ["product_id"] = 327, ["count"] = 2 });
			stored["unlock_products"] = new JsonObject { ["products_heavy"] = wanted, ["products_farm"] = new JsonArray(), ["products_both"] = new JsonArray() };
			_server.State.AddProduct(327, have);
			Assert.True(Start());
			var house = (MapBuilding)Town.FindMapObject(MapObjectintTypes.DwellingHouse);
			Assert.True(house.IsLocked);
			var done = new List<int>();
			Get<SignalOnBuildingRepaired>().AddListener((type, id) => done.Add(id.Value));

			// a tap on the building shows its repair panel; then its repair button
			Tap(Get<IGameManager>().GetMapView(house.SectorId).GetMapObjectById(house.MapID));
			var panel = UIManager.GetPanel<RepairBuildingPanel>();
			Assert.True(panel.Visible);
			Click(panel.RepairButton);
			Assert.Equal(repaired, PlayerLoopHost.RunUntil(() => done.Count > 0, 5));

			Assert.Equal(repaired, UIManager.GetPanel<NotEnoughtResourcesPanel>() is var popup && !popup.Visible);
			Assert.Equal(repaired ? new[] { house.MapID.Value } : new int[0], done);
			Assert.Equal(!repaired, house.IsLocked);
			Assert.Equal(!repaired, Stored(house.MapID.Value)["lock"].GetValue<bool>());
			Assert.Equal(repaired ? 0 : have, Resources.GetProductCount(new Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>(327)));
			Assert.Equal(repaired ? 0 : have, GameState.Int(_server.State.Profile["user_products"]?["327"]));
		}

		[Fact]
		public void TheCityIsRenamedThroughTheSettingsPanel()
		{
			Assert.True(Start());
			var hud = UIManager.GetPanel<HudView>(); // its population from the start
			Assert.Equal(Get<ICityPopulation>().GetTotalCityPopulation().ToString(), hud.transform.Find("_populationAmount").GetComponent<TMPro.TextMeshProUGUI>().text);
			var renamed = 0;
			Get<OnCityNameChangedOnServerSignal>().AddListener(() => renamed++);

			// the HUD's settings button, the panel's rename button, the name typed, OK
			Click(UIManager.GetPanel<HudView>().transform.Find("_settingsButton").GetComponent<Button>());
			var settings = UIManager.GetPanel<SettingsPanelView>();
			Assert.True(settings.Visible);
			Click(settings.transform.Find("ChangeCityNameButton").GetComponent<Button>());
			var rename = UIManager.GetPanel<RenameCityPanelView>();
			Assert.True(rename.Visible);
			rename.CityInputField.text = "Nova Vex";
			Click(rename.OkButton);
			Assert.True(PlayerLoopHost.RunUntil(() => renamed > 0, 10));

			Assert.Equal("Nova Vex", Get<IPlayerProfile>().UserCity.CityName);
			Assert.Equal("Nova Vex", (string)_server.State.Profile["city"]["name"]);
			Assert.Contains(settings.GetComponentsInChildren<Text>(true), t => t.text == "Nova Vex");
			var fade = ((UIManager)Get<AllaVex.Engine.UI.IUIManager>()).GetComponentInChildren<FadeOuterUIButton>(); // shown round the panel
			Assert.True(fade.GradientFadeImage.raycastTarget);
			fade.OnPointerClick(null); // the panel is left by a tap on it
			Assert.False(settings.Visible);

			// the HUD's profile button: its tooltip shows the new name
			Click(hud.transform.Find("ProfileButton").GetComponent<Button>());
			var profile = UIManager.GetPanel<HudTooltipProfile>();
			Assert.True(profile.Visible);
			Assert.Equal("NOVA VEX", profile.transform.Find("_cityName").GetComponent<Text>().text);
		}

		[Fact]
		public void APowerPlantGivesTheCityEnergyWhenItIsBuilt()
		{
			Assert.True(Start());
			var energy = Get<IEnergyData>();
			var limit = energy.EnergyLimit;
			var changes = 0;
			Get<SignalOnEnergyDataChanged>().AddListener(e => changes++);

			var plant = Place(PowerPlant, 22, 22);
			Assert.True(PlayerLoopHost.RunUntil(() => plant.MapID.Value > 0, 10));
			Assert.Equal(limit, energy.EnergyLimit);

			_server.State.AdvanceTime(30);
			Assert.True(PlayerLoopHost.RunUntil(() => plant.IsConstructed && ((MapBuilding)plant).IsVerificated, 40));
			Assert.Equal(limit + 1, energy.EnergyLimit);
			Assert.True(changes > 0);
		}
	}
}
