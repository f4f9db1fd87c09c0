using System.Text.Json.Nodes;
using AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes;
using AllaVex.Engine.UI.Views.Energy;
using AllaVex.Engine.UI.Views.Entertaiment;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameServer;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The city's state through its screens: taxes, the sub-sector unlock, energy, happiness, the HQs.</summary>
	[Collection("GameServer")]
	public class CityStateTests : GameTest
	{
		public CityStateTests(GameServerFixture server) : base(server)
		{
		}

		private static ICityMap Map(int sector) => Get<IGameManager>().GetMap(new Id<IBusinessSector>(sector));
		private static IPlayerResources Resources => Get<IPlayerProfile>().PlayerResources;
		private int ServerCoins => GameState.Int(_server.State.Profile["nano_coins"]);

		/// <summary>A tap on the building's view.</summary>
		private static void Tap(IMapObject building) => Tap(Get<IGameManager>().GetMapView(building.SectorId).GetMapObjectById(building.MapID));

		private static string Text(Component view, string field) => view.transform.Find(field).GetComponent<TextMeshProUGUI>().text;

		[Fact]
		public void TheTaxesAreCollectedOnTheCityHallsScreenAndTheHudsTooltip()
		{
			_server.State.AdvanceTime(3600); // 240 a day: 10 in an hour
			Assert.True(Start());
			var coins = ServerCoins;

			Tap(Map(1).FindMapObject(MapObjectintTypes.CityHall));
			var panel = UIManager.GetPanel<CityHallTaxesView>();
			Assert.True(panel.gameObject.activeSelf);
			var taxes = int.Parse(Text(panel, "_taxesToCollect"));
			Assert.InRange(taxes, 10, 11);
			Click(panel.CollectButton);
			Assert.True(PlayerLoopHost.RunUntil(() => Resources.SoftCurrency > coins, 10));
			Assert.Equal(coins + taxes, ServerCoins);
			Assert.True(PlayerLoopHost.RunUntil(() => Text(UIManager.GetPanel<HudView>(), "_softAmountCurrency") == (coins + taxes).ToString(), 5), "the HUD's coins once the flight has landed");
			Assert.Equal(ServerCoins, Resources.SoftCurrency);
			Assert.Equal("0", Text(panel, "_taxesToCollect"));

			// nothing more to collect: the button is off
			Assert.False(panel.CollectButton.interactable);
			PressBack(); // the panel is left
			Assert.False(panel.gameObject.activeSelf);

			// an hour later (the game started again: the city's taxes timer runs on the wall clock), on the HUD's population tooltip
			_server.State.AdvanceTime(3600);
			PlayerLoopHost.Reset();
			Assert.True(Start());
			coins = ServerCoins;
			var tooltip = UIManager.GetPanel<HudView>().GetComponentInChildren<HudTooltipPopulation>(true);
			Click(UIManager.GetPanel<HudView>().transform.Find("PopulationButton").GetComponent<Button>());
			Assert.True(tooltip.Visible);
			Click(tooltip.transform.Find("_collectButton").GetComponent<Button>());
			Assert.True(PlayerLoopHost.RunUntil(() => Resources.SoftCurrency > coins, 10));
			Assert.Equal(ServerCoins, Resources.SoftCurrency);
		}

		/// <summary>A tap on the town's locked sub-sector: its unlock popup.</summary>
		private static UnlockAreaPopupView TapLockedSubSector()
		{
			var locked = Map(1).SubSectors.LockedSectors.Single().SubSector;
			Tap(Get<IGameManager>().GetMapView(new Id<IBusinessSector>(1)).GetLockedSubSectorView(locked.Id));
			var popup = ((PopupsManager)Get<IPopupManager>()).Get<UnlockAreaPopupView>();
			Assert.True(popup.Visible);
			return popup;
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)] // the server refuses (it has the sub-sector unlocked already): nothing is unlocked or paid here
		public void ALockedSubSectorIsUnlockedForItsPriceOnItsPopup(bool refused)
		{
			Assert.True(Start());
			var coins = ServerCoins;
			if (refused)
			{
				((JsonArray)_server.State.Player("locked-sectors")["locked_sectors"]).Clear();
			}

			var popup = TapLockedSubSector();
			Assert.Equal("500", popup.transform.Find("_costText").GetComponent<TextMeshProUGUI>().text);
			Click(popup.ConfirmButton);
			Assert.Equal(!refused, PlayerLoopHost.RunUntil(() => Map(1).SubSectors.LockedSectors.Count == 0 && ServerCoins < coins, 10));

			Assert.Equal(refused ? coins : coins - 500, ServerCoins);
			Assert.Equal(refused ? coins : coins - 500, Resources.SoftCurrency);
			Assert.Empty((JsonArray)_server.State.Player("locked-sectors")["locked_sectors"]);
			Assert.Equal(refused ? 1 : 0, Map(1).SubSectors.LockedSectors.Count);
		}

		[Fact]
		public void ASubSectorIsNotUnlockedWithoutTheCoins()
		{
			_server.State.Profile["nano_coins"] = 400;
			Assert.True(Start());

			var popup = TapLockedSubSector();
			Click(popup.ConfirmButton);
			PlayerLoopHost.Advance(2f);

			var money = ((PopupsManager)Get<IPopupManager>()).Get<NotEnoughMoneyPopupView>();
			Assert.True(money.Visible);
			Assert.Equal(400, ServerCoins);
			Assert.Single((JsonArray)_server.State.Player("locked-sectors")["locked_sectors"]);
			Assert.Single(Map(1).SubSectors.LockedSectors);

			// both popups are left by their close buttons
			Click(money.transform.Find("CloseButton").GetComponent<Button>());
			Click(popup.transform.Find("CloseButton").GetComponent<Button>());
			PlayerLoopHost.Advance(1f);
			Assert.False(popup.Visible);
		}

		[Fact]
		public void APowerPlantsAreaIsChangedOnItsPanelAndSuppliesTheBuildingsInIt()
		{
			Assert.True(Start());
			var industry = Map(3);
			var plant = (IPowerPlantMapObject)industry.GetMapObjectById(new Id<IMapObject>(40)); // supplies factory 11
			var factory = (IBuildingWithElectricity)industry.GetMapObjectById(new Id<IMapObject>(11));
			var mine = (MapBuilding)industry.GetMapObjectById(new Id<IMapObject>(50));
			Assert.True(factory.IsEnabledEnergy);

			Tap(plant);
			Assert.True(UIManager.GetPanel<EnergyPanelView>().Visible);
			var layout = UIManager.GetPanel<EnergyLayoutPanelView>();
			Assert.True(layout.Visible);
			Assert.True(layout.GetToggleFor(AoeLayout.Center).isOn);
			// on the map: the buildings in its area highlighted as supplied
			bool Supplied(int id) => Get<IGameManager>().GetMapView(new Id<IBusinessSector>(3)).GetMapObjectById(new Id<IMapObject>(id)).GetCachedComponent<PowerNeedHighlightComponent>().IsEnabled;
			Assert.True(Supplied(11));
			Assert.False(Supplied(41)); // in no plant's area (the mine is in its own plant's)

			// its area to the bottom left: over the mine, no longer over the factory
			Click(layout.GetToggleFor(AoeLayout.BottomLeft));
			Assert.True(PlayerLoopHost.RunUntil(() => !factory.IsEnabledEnergy, 10));
			Assert.Equal(new[] { 50 }, plant.CoveredBuildings.Select(i => i.Value));
			Assert.Contains(40, mine.EnergyCoverBuildings.Select(i => i.Value));
			Assert.Equal(new[] { 11 }, plant.UncoveredBuildings.Select(i => i.Value));
			Assert.False(_server.State.FindMapObject(11)["energy"].GetValue<bool>());
			Assert.Equal(40, GameState.Int(_server.State.FindMapObject(50)["energy_cover"][0]));
			Assert.Equal((int)AoeLayout.BottomLeft, GameState.Int(_server.State.FindMapObject(40)["aoe_type"]));
			Assert.True(Supplied(50));
			Assert.False(Supplied(11));

			// its area to the bottom right, over the factory 41: the mine keeps the power of the plant beside it
			Click(layout.GetToggleFor(AoeLayout.BottomRight));
			Assert.True(PlayerLoopHost.RunUntil(() => ((IBuildingWithElectricity)industry.GetMapObjectById(new Id<IMapObject>(41))).IsEnabledEnergy, 10));
			Assert.True(mine.IsFunctional());
			Assert.True(_server.State.FindMapObject(50)["energy"].GetValue<bool>());

			// its exit button: the panel and its area's layout leave; the mine's panel opens on a tap, also after a restart
			Click(UIManager.GetPanel<EnergyPanelView>().transform.Find("ExitButton").GetComponent<Button>());
			Assert.True(PlayerLoopHost.RunUntil(() => !UIManager.GetPanel<EnergyPanelView>().Visible && !layout.Visible, 5));
			foreach (var restarted in new[] { false, true })
			{
				if (restarted)
				{
					PlayerLoopHost.Reset();
					Assert.True(Start());
				}
				PlayerLoopHost.Advance(0.5f);
				Tap(Map(3).GetMapObjectById(new Id<IMapObject>(50)));
				Assert.True(UIManager.GetPanel<AllaVex.GameLogic.MinePanel.MinePanelView>().Visible, "the mine's panel is shown");
				PressBack();
			}
		}

		[Fact]
		public void AnEntertainmentBuildingsPanelShowsItsAreaAndTheDwellingsItMakesHappy()
		{
			// an entertainment building the player has built by the road beside the town's one dwelling: its area (bottom left) covers it
			var built = _server.State.NewMapObject(_server.State.BuildingModel(170, 0), 8, 5);
			_server.State.StartConstruction(built, 0);
			_server.State.Map(1)["map_buildings"].AsArray().Add(built);
			_server.State.RoadExits(_server.State.Map(1)["map_buildings"].AsArray());
			CityHappiness.Update(_server.State);
			Assert.True(Start());
			var house = (IBuildingNeedHappiness)Map(1).FindMapObject(MapObjectintTypes.DwellingHouse);
			var fun = Map(1).FindMapObject(MapObjectintTypes.EntertainmentBuilding);
			Assert.Equal(100, Get<IPlayerProfile>().UserCity.Happiness);
			Assert.Equal(new[] { fun.MapID }, house.HappinessCoverBuildings);

			Tap(fun);
			Assert.True(UIManager.GetPanel<EntertaimentPanelView>().Visible);
			var layout = UIManager.GetPanel<EntertaimentAoeLayoutPanelView>();
			Assert.True(layout.Visible);
			Assert.True(layout.GetToggleFor(AoeLayout.BottomLeft).isOn);
			var happy = Get<IGameManager>().GetMapView(house.SectorId).GetMapObjectById(house.MapID).GetCachedComponent<MapObjectNeedHappinessComponent>();
			Assert.True(happy.IsEnabled); // highlighted on the map: in its area

			// its area to the top right: away from the house, which is happy no more
			layout.GetToggleFor(AoeLayout.TopRight).isOn = true;
			Assert.True(PlayerLoopHost.RunUntil(() => Get<IPlayerProfile>().UserCity.Happiness == 0, 10));
			Assert.Empty(house.HappinessCoverBuildings);
			Assert.Equal(0, GameState.Int(_server.State.Profile["city"]["happiness"]));
			Assert.False(_server.State.FindMapObject(house.MapID.Value)["happiness_connected"].GetValue<bool>());
			Assert.False(happy.IsEnabled);
			Click(UIManager.GetPanel<HudView>().transform.Find("HappinessButton").GetComponent<Button>()); // the HUD's happiness scale
			Assert.Equal(0f, UIManager.GetPanel<HudTooltipSatisfaction>().GetComponentInChildren<HappyColumn>().transform.Find("_fillImage").GetComponent<Image>().fillAmount);
		}

		[Fact]
		public void TheHeadquartersPanelListsItsSectorsFactories()
		{
			Assert.True(Start());
			var factory = (IFactoryObject)Map(3).GetMapObjectById(new Id<IMapObject>(11)); // the metal bars factory: its bars in production (60 s)
			var slot = factory.CurrentProduceSlots.First(s => s.IsUnlocked);
			factory.StartProduceGood(factory.AvaliableProducingGoods[0], slot.SlotId);
			Assert.True(PlayerLoopHost.RunUntil(() => slot.Id != 0, 10));
			Tap(Map(3).FindMapObject(MapObjectintTypes.HeadQuarter));
			var panel = UIManager.GetPanel<Assets.Scripts.Engine.UI.Views.HQsView>();
			Assert.True(panel.Visible);
			PlayerLoopHost.Advance(1f);
			Assert.Equal(new[] { 11, 41, 50 }, panel.GetComponentsInChildren<ProductionBuildingItem>().Select(i => i.CurrentMapObject.MapID.Value).OrderBy(i => i));

			// the factory's item selected (its background) shows its slot; the slot's skip button, the purchase confirmed: the bars are ready
			var item = panel.GetComponentsInChildren<ProductionBuildingItem>().Single(i => i.CurrentMapObject == factory);
			Click(item.transform.Find("_buildingBackground").GetComponent<Button>());
			Click(item.GetComponentInChildren<SlotItem>().transform.Find("_producingProductView/SkipButton").GetComponent<Button>());
			var buy = ((PopupsManager)Get<IPopupManager>()).Get<BuyPopupView>();
			Assert.True(buy.Visible);
			Click(buy.YesButton);
			Assert.True(PlayerLoopHost.RunUntil(() => slot.IsFinishedProduce && GameState.Int(_server.State.Profile["premium_coins"]) < 50, 10)); // the server's answer
			Assert.Equal(GameState.Int(_server.State.Profile["premium_coins"]), Resources.HardCurrency);
		}
	}
}
