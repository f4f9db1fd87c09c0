using System.Text.Json.Nodes;
using AllaVex.Engine.UI.Extensions.UISignals;
using AllaVex.Engine.UI.Views.SettingsPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Controllers;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameServer;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The city's jobs (issue 6): building, roads, moving, upgrading, sub-sectors, taxes, renaming, the camera.</summary>
	[Collection("GameServer")]
	public class CityTests : GameTest
	{
		private const int Dwelling = 142, Road = 1, PowerPlant = 160, Entertainment = 170;
		public CityTests(GameServerFixture server) : base(server)
		{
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

		[Fact]
		public void ABuildingOfTheShopIsBuiltOnFreeCellsAndFinishedWhenItsTimeHasPassed()
		{
			Assert.True(Start());
			var coins = Resources.SoftCurrency;
			var population = Get<ICityPopulation>().GetTotalCityPopulation();
			var finished = new List<IMapObject>();
			Get<SignalOnMapObjectBuildFinished>().AddListener(finished.Add);

			var house = Place(Dwelling, 22, 22);
			Assert.True(PlayerLoopHost.RunUntil(() => house.MapID.Value > 0, 10), "the server's map id");

			var stored = Stored(house.MapID.Value);
			Assert.Equal(22, GameState.Int(stored["building_position"]["x"]));
			Assert.Equal(coins - 100, GameState.Int(_server.State.Profile["nano_coins"]));
			Assert.Equal(coins - 100, Resources.SoftCurrency);
			Assert.False(house.IsConstructed);
			Assert.Same(house, Town.GetMapObjectByPosition(new Vector2F(25, 25)));

			_server.State.AdvanceTime(30);
			Assert.True(PlayerLoopHost.RunUntil(() => finished.Contains(house) && ((MapBuilding)house).IsVerificated, 40));
			Assert.True(house.IsConstructed);
			Assert.Equal(-1, GameState.Int(_server.State.View(stored)["building_build_time"]));
			Assert.Equal(population + ((IDwellingHouseMapObject)house).MaxPopulation, Get<ICityPopulation>().GetTotalCityPopulation());
		}

		[Fact]
		public void ABuildingUnderConstructionIsFinishedAtOnceForPremiumCurrency()
		{
			Assert.True(Start());
			var house = (MapBuilding)Place(Dwelling, 22, 22);
			Assert.True(PlayerLoopHost.RunUntil(() => house.MapID.Value > 0, 10));
			var premium = Resources.HardCurrency;
			var price = house.CurrentSkipPrice;
			Assert.True(price > 0);

			house.SkipBuilding();
			Assert.True(PlayerLoopHost.RunUntil(() => house.IsVerificated && house.IsConstructed, 10));

			Assert.Equal(premium - price, Resources.HardCurrency);
			Assert.Equal(premium - price, GameState.Int(_server.State.Profile["premium_coins"]));
			Assert.Null(Stored(house.MapID.Value)["_build_end"]);
		}

		[Fact]
		public void RoadsAreBuiltAndDeleted()
		{
			Assert.True(Start());
			var coins = Resources.SoftCurrency;
			var generator = Get<IMapObjectsGenerator>();
			var roads = Enumerable.Range(0, 3).Select(i =>
			{
				var road = generator.GetMapObjectModel(new Id<IMapObjectType>(Road), 0);
				road.MapID = new Id<IMapObject>(-10 - i);
				road.SectorId = new Id<IBusinessSector>(1);
				road.MapPosition = new Vector2F(20 + i, 27);
				return road;
			}).ToList();

			Town.MountObjects(roads);
			Assert.True(PlayerLoopHost.RunUntil(() => roads.All(r => r.MapID.Value > 0), 10));
			Assert.All(roads, r => Assert.Equal(GameState.Road, GameState.Int(Stored(r.MapID.Value)["building_logic_type"])));
			Assert.Equal(coins - 30, GameState.Int(_server.State.Profile["nano_coins"]));

			var ids = roads.Select(r => r.MapID).ToList();
			var deleted = false;
			Town.DeleteRoad(ids, () => deleted = true, () => { });
			Assert.True(PlayerLoopHost.RunUntil(() => deleted, 10));
			Assert.Throws<GameError>(() => Stored(ids[0].Value));
		}

		[Fact]
		public void AMapObjectIsMovedAndOneRemoved()
		{
			Assert.True(Start());
			var warehouse = Town.FindMapObject(MapObjectintTypes.Warehouse);
			var old = warehouse.MapPosition;

			// the player holds the warehouse (a long tap selects it and turns building mode on), drags it and confirms on the
			// confirm panel
			var view = Get<IGameManager>().GetMapView(warehouse.SectorId).GetMapObjectById(warehouse.MapID);
			Get<SignalOnLongTapMapObjectView>().Dispatch(int.MaxValue, new Vector3F(), view);
			var drag = view.transform.parent.TransformPoint(new Vector3(26, 0, 13)); // over cell (25, 12), the centre of its 3x3
			Get<SignalDragObject>().Dispatch(drag);
			Get<SignalDragObject>().Dispatch(drag);
			UIManager.GetPanel<AllaVex.Engine.UI.Views.ConstractConfirmPanel.ConstractConfirmPanelView>().OnOkButtonClick();
			Assert.True(PlayerLoopHost.RunUntil(() => GameState.Int(Stored(warehouse.MapID.Value)["building_position"]["x"]) == 25, 10));
			Assert.Equal(12, GameState.Int(Stored(warehouse.MapID.Value)["building_position"]["y"]));
			Assert.Same(warehouse, Town.GetMapObjectByPosition(new Vector2F(26, 13)));
			Assert.Null(Town.GetMapObjectByPosition(old));

			var removed = new List<IMapObject>();
			Get<SignalOnMapObjectRemoved>().AddListener(removed.Add);
			Town.RemoveMapObjectById(warehouse.MapID);
			Assert.Equal(new[] { warehouse }, removed);
			Assert.Null(Town.GetMapObjectByPosition(new Vector2F(25, 12)));
			Assert.DoesNotContain(warehouse, Town.MapObjects);
		}

		[Fact]
		public void ABuildingIsUpgradedForTheCoinsOfItsNextLevel()
		{
			Assert.True(Start());
			var house = (MapBuilding)Town.FindMapObject(MapObjectintTypes.DwellingHouse);
			var coins = Resources.SoftCurrency;

			Town.UpgradeObject(house.MapID);
			Assert.True(PlayerLoopHost.RunUntil(() => GameState.Int(Stored(house.MapID.Value)["building_level"]) == 1, 10));
			Assert.Equal(1, house.Level);
			Assert.True(house.IsUpgradingNow);
			Assert.Equal(coins - 200, Resources.SoftCurrency);
			Assert.Equal(coins - 200, GameState.Int(_server.State.Profile["nano_coins"]));
		}

		[Fact]
		public void TheLastProductHandedInUpgradesTheBuildingWithoutCoins()
		{
			_server.State.AddProduct(327, 1);
			Assert.True(Start());
			var house = (MapBuilding)Town.FindMapObject(MapObjectintTypes.DwellingHouse);
			var coins = Resources.SoftCurrency;
			var wanted = house.ProductsForUpgrade.Single();

			// UpgradeWithProductsPanelView.PushProduct: the product goes, the server takes it, the map upgrades the building
			Resources.RemoveProduct(wanted.ProductID, wanted.ProductsCount);
			var pushed = false;
			Get<IServerCommunicator>().PushUpgradeProduct(house.GetMapIDString, wanted.ProductID, () => pushed = true);
			Assert.True(PlayerLoopHost.RunUntil(() => pushed, 10));
			Town.UpgradeObject(house.MapID, true);

			Assert.Equal(1, house.Level);
			Assert.Equal(1, GameState.Int(Stored(house.MapID.Value)["building_level"]));
			Assert.Null((_server.State.Profile["user_products"] as JsonObject)?["327"]);
			Assert.Equal(coins, GameState.Int(_server.State.Profile["nano_coins"]));
			Assert.Equal(coins, Resources.SoftCurrency);
		}

		[Fact]
		public void TheCityHallsTaxesAreCollected()
		{
			Assert.True(Start());
			var taxes = Get<IPlayerProfile>().UserCity.CityTaxes;
			var coins = GameState.Int(_server.State.Profile["nano_coins"]);
			_server.State.AdvanceTime(3600); // 240 a day: 10 in an hour
			var collected = -1;
			taxes.TaxesCollected.AddOnce(c => collected = c);

			taxes.CollectTaxes();
			Assert.True(PlayerLoopHost.RunUntil(() => collected >= 0, 10));

			Assert.InRange(collected, 10, 11);
			Assert.Equal(coins + collected, GameState.Int(_server.State.Profile["nano_coins"]));
			Assert.Equal(GameState.Int(_server.State.Profile["city"]["taxes"]["last_time_taxes"]), taxes.CollectTaxesLastTime);
			Assert.Equal(0, taxes.CurrentCoins);
		}

		[Fact]
		public void TheCameraMovesAndZoomsWithinTheCitysBounds()
		{
			Assert.True(Start());
			var camera = Get<ICamera>();
			Assert.NotNull(camera.CameraBounds);

			Get<SignalOnPinch>().Dispatch(1000f);
			Assert.Equal(camera.MaxZoom, camera.CurrentZoom);
			Get<SignalOnPinch>().Dispatch(-1000f);
			Assert.Equal(camera.MinZoom, camera.CurrentZoom);

			Get<SignalCameraSwipe>().Dispatch(new Vector3F(1000f, 0f, 1000f));
			var far = camera.Position;
			Get<SignalCameraSwipe>().Dispatch(new Vector3F(1000f, 0f, 1000f));
			Assert.Equal(far, camera.Position);
			Assert.InRange(far.X, -1000f, camera.CameraBounds.Max.x);
			Get<SignalCameraSwipe>().Dispatch(new Vector3F(-1000f, 0f, -1000f));
			Assert.InRange(camera.Position.X, camera.CameraBounds.Min.x - 50f, far.X - 1f);
			PlayerLoopHost.Frame(0.02f);
			Assert.Equal(camera.Position.X, UnityEngine.Camera.main.transform.position.x, 2);
		}

		[Fact]
		public void ABuildingOnOccupiedCellsOrWithoutTheMoneyIsRefused()
		{
			Assert.True(Start());
			var count = _server.State.Map(1)["map_buildings"].AsArray().Count;
			var hall = Town.FindMapObject(MapObjectintTypes.CityHall);
			var house = Get<IMapObjectsGenerator>().GetMapObjectModel(new Id<IMapObjectType>(Dwelling), 0);
			house.MapID = new Id<IMapObject>(-1);
			house.SectorId = new Id<IBusinessSector>(1);
			var ignore = new List<IMapObject> { house };

			// the confirm button is enabled only where the area is free: not on the city hall, not in a locked sub-sector
			var onHall = new Vector2F(hall.MapPosition.X + 1, hall.MapPosition.Y + 1);
			Assert.False(Town.CityGrid.AreaIsFree(onHall, house.Dimensions, ignore));
			Assert.False(Town.CityGrid.AreaIsFree(new Vector2F(31, 31), house.Dimensions, ignore));
			Assert.True(Town.CityGrid.AreaIsFree(new Vector2F(22, 22), house.Dimensions, ignore));
			Assert.ThrowsAny<Exception>(() => Town.MountObject(house, onHall));
			PlayerLoopHost.Advance(1f);
			Assert.Equal(count, _server.State.Map(1)["map_buildings"].AsArray().Count);

			// too little money: the shop does not let it be bought, and the server refuses it too
			_server.State.Profile["nano_coins"] = 50;
			Resources.BuyItem(new Price { SoftPrice = Resources.SoftCurrency - 50, PriceType = PriceType.OnlySoft });
			Assert.False(Resources.IsEnoughtForBuy(((MapBuilding)house).Price));
			var answered = false;
			Get<IServerCommunicator>().BuildMapObject(new Id<IBusinessSector>(1), house.ObjectTypeID, new Vector2F(22, 22), id => answered = true);
			PlayerLoopHost.Advance(2f);
			Assert.False(answered);
			Assert.Equal(count, _server.State.Map(1)["map_buildings"].AsArray().Count);
			Assert.Equal(50, GameState.Int(_server.State.Profile["nano_coins"]));
		}

		[Fact]
		public void ALockedBuildingIsRepaired()
		{
			var stored = _server.State.FindMapObject(2); // the warehouse, locked (as the server sends it) until it is repaired
			stored["lock"] = true;
			stored["unlock_products"] = new JsonObject { ["products_heavy"] = new JsonArray(), ["products_farm"] = new JsonArray(), ["products_both"] = new JsonArray() };
			Assert.True(Start());
			var warehouse = (MapBuilding)Town.FindMapObject(MapObjectintTypes.Warehouse);
			Assert.True(warehouse.IsLocked);
			var repaired = new List<int>();
			Get<SignalOnBuildingRepaired>().AddListener((type, id) => repaired.Add(id.Value));

			// AMapBuildingView.OnLockedBuildingTap: the repair panel of the building; then its repair button
			var panel = UIManager.GetPanel<RepairBuildingPanel>();
			panel.Init(warehouse);
			panel.Show();
			panel.OnRepairBuildingButtonClick();
			Assert.True(PlayerLoopHost.RunUntil(() => repaired.Count > 0, 10));

			Assert.Equal(new[] { warehouse.MapID.Value }, repaired);
			Assert.False(warehouse.IsLocked);
			Assert.False(Stored(warehouse.MapID.Value)["lock"].GetValue<bool>());
		}

		[Fact]
		public void TheCityIsRenamedThroughTheSettingsPanel()
		{
			Assert.True(Start());
			var renamed = 0;
			Get<OnCityNameChangedOnServerSignal>().AddListener(() => renamed++);

			// the HUD's settings button, the panel's rename button, the name typed, OK
			UIManager.GetPanel<HudView>().OnSettingButtonClick();
			var settings = UIManager.GetPanel<SettingsPanelView>();
			Assert.True(settings.Visible);
			settings.OnChangeCityNameButtonClick();
			var rename = settings.GetComponentInChildren<RenameCityPanelView>(true);
			rename.CityInputField.text = "Nova Vex";
			Assert.True(rename.OkButton.interactable);
			rename.OnOkButtonClick();
			Assert.True(PlayerLoopHost.RunUntil(() => renamed > 0, 10));

			Assert.Equal("Nova Vex", Get<IPlayerProfile>().UserCity.CityName);
			Assert.Equal("Nova Vex", (string)_server.State.Profile["city"]["name"]);
			Assert.Contains(settings.GetComponentsInChildren<Text>(true), t => t.text == "Nova Vex");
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
