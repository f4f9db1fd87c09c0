using System.Text.Json.Nodes;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using TMPro;
using UnityEngine.UI;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.Engine.UI;
using UnityEngine;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameServer;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The UI: panels by type, popups and their answers, the canvas over the map.</summary>
	[Collection("GameServer")]
	public class UiTests : GameTest
	{
		public UiTests(GameServerFixture server) : base(server)
		{
		}

		private static PopupsManager Popups => (PopupsManager)Get<IPopupManager>();

		[Fact]
		public void TheUIManagerShowsAPanelByTypeKeepsItVisibleAndClosesTheTopAndAll()
		{
			Assert.True(Start());
			var ui = (UIManager)Get<IUIManager>();
			var allHidden = 0;
			ui.SignalOnAllPanelsHide.AddListener(() => allHidden++);

			ui.ShowPanel<ConfirmPopupView>();
			var confirm = UIManager.GetPanel<ConfirmPopupView>();
			Assert.True(confirm.Visible);
			Assert.Same(confirm, ui.GetVisiblePanel<ConfirmPopupView>());
			Assert.Equal("VisiblePanels", confirm.transform.parent.name);

			// not closed by a tap around it; the error popup lies over it; all close, the top one first
			Assert.Null(ui.HideTopAutoHidePanel());
			Popups.Show(new ErrorMessagePopupSettings("t", "m"));
			Assert.Same(Popups.Get<PopupView>(), ui.GetTopPanel());
			Assert.False(ui.IsAllPanelsClosed);

			ui.HideAllPanels();
			Assert.Empty(ui.VisiblePanels);
			Assert.False(confirm.Visible);
			Assert.Equal("HiddenPanels", confirm.transform.parent.name);
			Assert.True(ui.IsAllPanelsClosed);
			Assert.True(allHidden > 0);
		}

		[Fact]
		public void DroppedNanoGemsWaitForTheOpenPanelThenTheirPopupShowsAndAddsThem()
		{
			Assert.True(Start());
			var ui = (UIManager)Get<IUIManager>();
			var resources = Get<IPlayerProfile>().PlayerResources;
			var gems = resources.NanoGems;
			Get<IPopupManager>().Show(new ErrorMessagePopupSettings("t", "m"));

			// the program drops them with a server's answer (a product, an order, a casino award: SoftTutorialTests' casino test
			// claims one by its button); the UI manager holds their popup while a panel is open
			Get<SignalOnNanoGemsDropped>().Dispatch(3);
			var popup = UIManager.GetPanel<NanoGemsPopupView>();
			Assert.False(popup.Visible);
			Assert.False(ui.IsAllPanelsClosed);

			Click(Popups.Get<PopupView>().transform.Find("OkButton").GetComponent<Button>());
			Assert.True(popup.Visible);
			Assert.True(PlayerLoopHost.RunUntil(() => !popup.Visible, 10));
			Assert.Equal(gems + 3, resources.NanoGems);
		}

		[Fact]
		public void APopupReturnsThePlayersAnswerToTheCallback()
		{
			Assert.True(Start());
			var popups = Popups;
			var answers = new List<PopupResult>();

			popups.Show(new ConfirmPopupSettings { Title = "Sell?", Message = "Sure?" }, answers.Add);
			var confirm = popups.Get<ConfirmPopupView>();
			Assert.True(confirm.Visible);
			Click(confirm.transform.Find("_confirmButton").GetComponent<Button>());

			popups.Show(new ConfirmPopupSettings { Title = "Sell?", Message = "Sure?" }, answers.Add);
			Click(confirm.transform.Find("_cancelButton").GetComponent<Button>());

			Assert.Equal(new[] { PopupResult.Ok, PopupResult.Cancel }, answers);
			Assert.False(confirm.Visible);
		}

		/// <summary>Advances the game's time (frames of a second) until the condition holds; false after that many seconds.</summary>
		private static bool AdvanceUntil(Func<bool> condition, int seconds)
		{
			for (var i = 0; i < seconds && !condition(); i++)
			{
				PlayerLoopHost.Advance(1f, 1f);
			}
			return condition();
		}

		[Fact]
		public void TheRateUsPopupComesAtItsLevelAndRatingOpensTheStore()
		{
			_server.State.Profile["level"] = 8;
			DailyBonusTakenToday(); // its panel would keep the popup waiting for all panels closed
			Assert.True(Start());
			var rateUs = Popups.Get<RateUsPopupView>();

			Assert.True(AdvanceUntil(() => rateUs.Visible, 1100), "the rate-us popup within its time"); // up to 1000 s once the loader has gone
			Click(rateUs.transform.Find("RateButton").GetComponent<Button>());
			PlayerLoopHost.Advance(1f);
			Assert.False(rateUs.Visible);
			Assert.Equal("market://details?id=com.example.cityapp", PlayerLoopHost.LastOpenedUrl);
			Assert.Equal(1, PlayerPrefs.GetInt("is_show_rate_popup"));
		}

		[Fact]
		public void TheRateUsPopupWaitsForItsLevel()
		{
			_server.State.Profile["level"] = 7;
			DailyBonusTakenToday(); // its panel would keep the popup waiting for all panels closed
			Assert.True(Start());
			Assert.False(AdvanceUntil(() => Popups.Get<RateUsPopupView>().Visible, 1000));
		}

		[Fact]
		public void TheBackKeyAsksWhetherToLeaveTheGameAndLeavesOnOk()
		{
			Assert.True(Start());
			var exit = Popups.Get<GameExitPopupView>();

			PressBack();
			Assert.True(exit.Visible);
			Click(exit.transform.Find("CancelButton").GetComponent<Button>());
			PlayerLoopHost.Advance(1f);
			Assert.False(exit.Visible);
			Assert.False(PlayerLoopHost.QuitRequested);

			PressBack();
			Click(exit.transform.Find("OkButton").GetComponent<Button>());
			PlayerLoopHost.Advance(1f);
			Assert.True(PlayerLoopHost.QuitRequested);
		}

		[Fact]
		public void TheCanvasOverTheMapHandsOutItsItemsAndTakesThemBack()
		{
			Assert.True(Start());
			var canvas = (WorldSpaceCanvas)Get<IWorldSpaceCanvas>();

			var attention = canvas.GetAttentionView();
			Assert.True(attention.gameObject.activeSelf);
			Assert.Contains(attention, canvas.Container.CurrentItems.OfType<BuildingStatesAttentionView>());
			canvas.RemoveBuildingStatesAttentionView(attention);
			Assert.False(attention.gameObject.activeSelf);
			Assert.Same(attention, canvas.GetAttentionView());

			var bar = canvas.GetConstractionProgressBar();
			canvas.RemoveConstractionProgressBar(bar);
			Assert.Same(bar, canvas.GetConstractionProgressBar());
		}

		private static string Label(Component view, string part) => view.transform.Find(part).GetComponent<TMP_Text>().text;

		[Fact]
		public void TheHudsCountersFollowTheMoneyPremiumExperienceAndPopulationOfThePlayer()
		{
			Assert.True(Start());
			var hud = UIManager.GetPanel<HudView>();
			Assert.True(hud.Visible);
			var profile = Get<IPlayerProfile>();
			var resources = profile.PlayerResources;
			var population = Get<ICityPopulation>();
			var people = population.GetTotalCityPopulation();
			Assert.Equal(resources.SoftCurrency.ToString(), Label(hud, "_softAmountCurrency"));

			// a house bought for coins on the town's free cells beside its street (joined to the main road), finished at once for
			// premium: experience and residents
			var house = Get<IMapObjectsGenerator>().GetMapObjectModel(new Id<IMapObjectType>(142), 0);
			house.MapID = new Id<IMapObject>(-1);
			house.SectorId = new Id<IBusinessSector>(1);
			Get<IGameManager>().GetMap(house.SectorId).MountObject(house, new Vector2F(6, 3));
			Assert.True(PlayerLoopHost.RunUntil(() => house.MapID.Value > 0, 10));
			((MapBuilding)house).SkipBuilding();
			Assert.True(PlayerLoopHost.RunUntil(() => house.IsConstructed && ((MapBuilding)house).IsVerificated, 10));
			PlayerLoopHost.Advance(1f); // the counters wait for the flying coins, then count

			Assert.Equal(resources.SoftCurrency.ToString(), Label(hud, "_softAmountCurrency"));
			Assert.Equal(resources.HardCurrency.ToString(), Label(hud, "_hardAmountCurrency"));
			Assert.Equal(population.GetTotalCityPopulation().ToString(), Label(hud, "_populationAmount"));
			Assert.True(population.GetTotalCityPopulation() > people);
			var level = profile.CurrentLevelData;
			Assert.True(level.CurrentExp > 0);
			Assert.Equal(level.CurrentExp / (float)level.ObjectUserLevelsesBalanceData.Levels[level.CurrentLevel].Experience,
				hud.transform.Find("_playerExpProgressBar").GetComponent<Image>().fillAmount);
		}

		[Fact]
		public void AProductsTooltipShowsItsDataAndItsGoToLeadsToTheTradingShop()
		{
			// the locked intercity road's repair asks for two of a special item the trading shop offers (600; the list of a player
			// with heavy industry only)
			var road = _server.State.Map(0)["map_buildings"].AsArray().Single(b => GameState.Int(b["building_logic_type"]) == (int)MapObjectintTypes.IntercityRoad);
			road["lock"] = true;
			road["unlock_products"] = new JsonObject { ["products_heavy"] = new JsonArray(new JsonObject { ["product_id"] = 600, ["count"] = 2 }) };
			Assert.True(Start());
			var tooltip = UnityEngine.Object.FindObjectOfType<TooltipsManager>().transform.Find("_specialItemsTooltip");
			var opened = 0;
			Get<OnPlayerOpenedPanelSignal>().AddListener(() => opened++);

			// the road tapped: its repair panel; its product's card pressed shows the product's tooltip
			Tap(Get<IGameManager>().GlobalCityMapView.IntercityRoadView);
			var repair = UIManager.GetPanel<RepairBuildingPanel>();
			Assert.True(repair.Visible);
			repair.GetComponentInChildren<ProductCountCard>().OnPointerDown(null);
			Assert.True(tooltip.gameObject.activeSelf);
			Assert.Equal("Golden Ticket", Label(tooltip, "_tooltipTitle"));
			Assert.Equal("Buy it at the trading shop.", Label(tooltip, "_tooltipDescription"));
			Assert.Equal("6", Label(tooltip, "_hardCost")); // 2 lacking at 3 premium each

			// go to: the repair panel and the tooltip close, the camera flies to the trading shop, which is tapped (its panel opens)
			Click(tooltip.Find("GoToButton").GetComponent<Button>());
			Assert.False(repair.Visible);
			Assert.False(tooltip.gameObject.activeSelf);
			Assert.Equal(1, opened);
			var camera = Get<ICamera>();
			var ledTo = camera.Position;
			var shop = Get<IGameManager>().GlobalCityMapView.TradingShopBuildingView.transform.position;
			camera.SwipeTo(new Vector2F(shop.x, shop.z), CameraSwipeMode.Fly);
			Assert.Equal(camera.Position, ledTo);
		}
	}
}
