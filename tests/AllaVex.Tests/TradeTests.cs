/*
 * Drives the trade, casino, burger game, cinema and bank screens as a player would, through taps,
 * swipes, drags and typed input on the live views, after starting the game against the server
 * fixture. Each test checks both the client's models (Resources, the profile) and the server's
 * stored JSON (Profile, MarketLots, Burgers), so a change counts only when both sides agree. The
 * helpers build on each other. TapGlobal brings a building of the global city on screen and taps
 * it, OpenTrade uses it to reach a trade tab, and Cards waits for that tab's cards to load;
 * PutOnSale and PlayBurgers combine these into whole flows. Expected values are written as
 * starting amounts plus or minus each step, such as 1000 - 30 coins after a 30-coin lot.
 */
using System.Text.Json.Nodes;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using AllaVex.Engine.UI.Views.Casino;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.SoftCurrencyStore;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameServer;
using AllaVex.Engine.UI;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Extensions.Trade.signals;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Restaurant;
using Assets.Scripts.Engine.UI.Views.Restaurant.Items;
using Assets.Scripts.Engine.UI.Views.Restaurant.Subviews;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using AllaVex.Engine.BuildingSystem.GlobalCityMap;
using AllaVex.GameLogic.GameManager.Models.api;
using Assets.LanraRa.Input.InputController;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Bank;
using Assets.Scripts.Engine.UI.Views.Bank.Tabs;
using Assets.Scripts.Engine.UI.Views.Trade;
using Assets.Scripts.Engine.UI.Views.Trade.Tabs;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>Trade (the shop's lots, the player's own market), the casino, the restaurant's burger game and the bank, from the start against the server stand-in.</summary>
	[Collection("GameServer")]
	public class TradeTests : GameTest
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so this runs before every test's Start.
		/// </summary>
		public TradeTests(GameServerFixture server) : base(server)
		{
			DailyBonusTakenToday(); // its panel would hold the map's input
		}

		/// <summary>
		/// A direct cast: an IPopupManager of another type throws InvalidCastException here rather
		/// than returning null.
		/// </summary>
		private static PopupsManager Popups => (PopupsManager)Get<IPopupManager>();
		private static IPlayerResources Resources => Get<IPlayerProfile>().PlayerResources;
		/// <summary>
		/// Reads the client's count; StoredProduct reads the same product from the server's JSON,
		/// so a test can compare the two.
		/// </summary>
		private static int Count(int productId) => Resources.GetProductCount(new Id<Product>(productId));
		private JsonObject Profile => _server.State.Profile;
		private int Stored(string field) => GameState.Int(Profile[field]);
		/// <summary>
		/// When user_products is absent, the ?. hands null to GameState.Int instead of throwing on
		/// the index.
		/// </summary>
		private int StoredProduct(int productId) => GameState.Int(Profile["user_products"]?[productId.ToString()]);
		/// <summary>
		/// Cast so tests can search and count the stored lots; Single and Empty then check for
		/// exactly one lot or none.
		/// </summary>
		private JsonArray MarketLots => (JsonArray)_server.State.Player("trade-lots");
		private JsonNode Burgers => _server.State.Player("restaurant");

		/// <summary>A burger game as the player plays it: the burger building's tap shows the restaurant, the first mode is
		/// chosen, the opponent found, the game started; the burgers named are made by dragging their ingredients onto
		/// them, then the game's time runs out and the server has its result. The results screen.</summary>
		private ResultsSubview PlayBurgers(params int[] burgerIds)
		{
			// The wait on 1000 - 50 coins relies on the bet of 50 being taken from the starting
			// 1000 once the opponent is found.
			TapGlobal(GlobalMap.BurgerBuildingView);
			var panel = UnityEngine.Object.FindObjectOfType<RestaurantPanelView>();
			Assert.True(panel != null, "the restaurant is shown");
			Click(panel.GetComponentsInChildren<ModeItem>()[0].GetComponentInChildren<Button>()); // its play button
			Assert.True(PlayerLoopHost.RunUntil(() => Resources.SoftCurrency == 1000 - 50, 10), "the opponent is found, the bet taken");
			Click(panel.GetComponentInChildren<OpponentSearchingSubview>().transform.Find("_buttonStart").GetComponent<Button>());
			Assert.True(PlayerLoopHost.RunUntil(() => panel.GameSubview.gameObject.activeSelf, 10), "the game starts");

			foreach (var id in burgerIds)
			{
				// Each burger's ingredient type numbers are read from the server's stored recipe
				// under "i", so the test drags exactly what the server expects.
				foreach (var ingredient in (JsonArray)((JsonArray)Burgers["burgers"]).Single(b => GameState.Int(b["id"]) == id)["i"])
				{
					// Single needs exactly one container per ingredient type; a duplicated or
					// absent type throws and fails the test.
					var dragged = panel.GetComponentsInChildren<IngredientContainerView>()
						.Single(c => c.DraggableIngredient.IngredientType == (IngredientType)GameState.Int(ingredient)).DraggableIngredient;
					// The drag is replayed as its three handlers in order: begin on the
					// ingredient, pointer enter on the burger's slot to make it the target, then
					// end to drop it. Null event data is passed to each.
					dragged.OnBeginDrag(null);
					IPointerEnterHandler slot = panel.GetComponentsInChildren<BurgerSlot>().Single(s => s.BurgerItem.BurgerId == id);
					slot.OnPointerEnter(null);
					dragged.OnEndDrag(null);
					// Each drop gets half a second of game time before the next drag begins.
					PlayerLoopHost.Advance(0.5f);
				}
			}
			// Thirty seconds of game time are advanced so that the game's timer runs out.
			PlayerLoopHost.Advance(30f);
			Assert.True(PlayerLoopHost.RunUntil(() => Burgers["last"] != null, 10), "the server has the game's result");
			// The true flag includes inactive children, needed because the results subview is
			// fetched before it is shown.
			var results = panel.GetComponentInChildren<ResultsSubview>(true);
			Assert.True(PlayerLoopHost.RunUntil(() => results.gameObject.activeSelf, 5), "the results are shown");
			return results;
		}

		/// <summary>The player's tap on a building of the global city: the trade panel on the shop's or the market's tab.</summary>
		private static T OpenTrade<T>(MapObjectView building) where T : BaseTradePanelView
		{
			TapGlobal(building);
			// The tab is looked up inside the trade panel, so T chooses between the shop's tab and
			// the market's tab of the same panel.
			var tab = UIManager.GetPanel<TradeView>().GetComponentInChildren<T>();
			Assert.True(tab != null && tab.Visible, "the trade panel shows its tab");
			return tab;
		}

		/// <summary>The player swipes a building of the global city into view and taps it.</summary>
		private static void TapGlobal(MapObjectView building)
		{
			PlayerLoopHost.Advance(3f); // the camera at rest (a tap flies it to the building)
			var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			// At most ten swipes. Each moves the view by at most 300 px, and a second of game time
			// follows before the next check.
			for (var swipes = 0; swipes < 10 && !OnScreen(building); swipes++) // the player swipes the global city into view
			{
				// For example, a building 800 px right of centre gives towards = (300, 0), and the
				// swipe runs from the centre to 150 px and then 300 px to its left.
				var towards = Vector3.ClampMagnitude(ScreenPoint(building) - centre, 300f);
				Swipe(centre, centre - towards / 2, centre - towards, centre - towards);
				PlayerLoopHost.Advance(1f);
			}
			// After ten swipes with the building still off screen, the test fails here.
			Assert.True(OnScreen(building), "the building is in view");
			Tap(building);
		}

		/// <summary>
		/// Counts only points strictly inside the screen; a point on the edge at x = 0 or y = 0 is
		/// off screen.
		/// </summary>
		private static bool OnScreen(Component building) =>
			ScreenPoint(building) is var point && point.x > 0 && point.x < Screen.width && point.y > 0 && point.y < Screen.height;

		private static GlobalCityMapView GlobalMap => Get<IGameManager>().GlobalCityMapView;

		/// <summary>The cards a tab shows, once none waits for the server.</summary>
		private static List<TradeItemCard> Cards(BaseTradePanelView tab, int count)
		{
			// Both conditions are needed: the expected number of cards, and no card still carrying
			// a LoadingIconView, so no lot is read before its data has arrived.
			Assert.True(PlayerLoopHost.RunUntil(() => tab.GetComponentsInChildren<TradeItemCard>().Length == count
				&& tab.GetComponentsInChildren<TradeItemCard>().All(c => c.GetComponentInChildren<LoadingIconView>() == null), 10), "the tab's cards are shown");
			// Cards come in hierarchy order, which callers rely on when they pick cards by index,
			// such as 0 for the first slot and 3 for the new-slot card.
			return tab.GetComponentsInChildren<TradeItemCard>().ToList();
		}

		/// <summary>The player's tap on a button of a screen's part.</summary>
		private static void Press(Component part, string button) => Click(part.transform.Find(button).GetComponent<Button>());

		/// <summary>
		/// Transform.Find returns null for an unknown child name, so a renamed object fails here
		/// with a NullReferenceException.
		/// </summary>
		private static string Text(Component part, string text) => part.transform.Find(text).GetComponent<TextMeshProUGUI>().text;

		/// <summary>The player's tap on the confirm button of the premium purchase popup.</summary>
		private static void ConfirmPremiumPurchase()
		{
			var buy = Popups.Get<BuyPopupView>();
			// The popup may appear on a later frame, so it is waited for, for up to 5 s, before
			// YesButton is clicked.
			Assert.True(PlayerLoopHost.RunUntil(() => buy.Visible, 5), "the premium purchase popup is shown");
			Click(buy.YesButton);
		}

		[Fact]
		public void TheShopListsItsLotsOneIsBoughtOutAndADearOneLeadsToTheBank()
		{
			Assert.True(Start());
			var shop = OpenTrade<ShopPanelView>(GlobalMap.TradingShopBuildingView);
			var cards = Cards(shop, 3); // the supply filter's lots
			// Ordering by text length puts the two-digit prices before 5000. Since 30 and 40 have
			// the same length, the stable OrderBy keeps their card order.
			Assert.Equal(new[] { "30", "40", "5000" }, cards.Select(c => Text(c.GetComponentInChildren<DefaultLotView>(), "_sellPriceText")).OrderBy(p => p.Length));
			// The true flag finds the popup while it is still inactive, as it is before any
			// purchase.
			var confirm = shop.GetComponentInChildren<ConfirmTradeItemPopup>(true);
			Assert.False(confirm.Visible, "the purchase's confirmation waits for a lot to be bought");

			// Lot 101 is the 30-coin lot, as the coin assertions below expect.
			Press(cards.Single(c => c.CurrentLot.LotId.Value == 101).GetComponentInChildren<DefaultLotView>(), "_purchaseButton");
			Assert.True(confirm.Visible, "the purchase is to be confirmed");
			Press(confirm, "_removeByPremButton"); // its price button
			// The client's coins are polled until the answer is applied: 1000 - 30 = 970.
			Assert.True(PlayerLoopHost.RunUntil(() => Resources.SoftCurrency == 1000 - 30, 10));

			// Product 157 goes from 10 to 13, the lot's 3 added, in both the client and the
			// server.
			Assert.Equal(10 + 3, Count(157));
			Assert.Equal(1000 - 30, Stored("nano_coins"));
			Assert.Equal(10 + 3, StoredProduct(157));
			// Cards(shop, 2) waits for the list to shrink to two cards, so the bought lot is
			// removed and not merely hidden.
			Assert.DoesNotContain(Cards(shop, 2), c => c.CurrentLot.LotId.Value == 101);

			// 5000 coins: refused, the not-enough-money popup leads to the bank's coins tab
			Press(Cards(shop, 2).Single(c => c.CurrentLot.LotId.Value == 103).GetComponentInChildren<DefaultLotView>(), "_purchaseButton");
			// The same confirm popup is reused for the dear lot. The assertions below check that
			// nothing changed on either side: coins stay at 970 and product 145 stays at 5.
			Press(confirm, "_removeByPremButton");
			var popup = Popups.Get<NotEnoughMoneyPopupView>();
			Assert.True(PlayerLoopHost.RunUntil(() => popup.Visible, 5));
			Press(popup, "GetMoreButton");
			Assert.True(PlayerLoopHost.RunUntil(() => UIManager.GetPanel<SoftTabView>().Visible, 5), "the bank's coins tab is shown");
			Assert.Equal(1000 - 30, Resources.SoftCurrency);
			Assert.Equal(5, Count(145));
			Assert.Equal(1000 - 30, Stored("nano_coins"));
			Assert.Equal(5, StoredProduct(145));
		}

		/// <summary>The market tab's empty slot: the sale panel, the product of the most (ore), the count and the price
		/// typed, the sale button. The lot's card.</summary>
		private static TradeItemCard PutOnSale(MarketPanelView market, string count, string price)
		{
			// The first of the four cards is taken, where the empty slot is expected.
			Press(Cards(market, 4)[0].GetComponentInChildren<EmptyLotView>(), "_emptySlotButton");
			var sale = UIManager.GetPanel<TradeView>().GetComponentInChildren<SaleSubView>();
			Assert.True(sale.Visible, "the sale panel is shown");
			// Calling onEndEdit with the text feeds each input as though the player had finished
			// typing.
			sale.CountDiscreteInput.GetComponentInChildren<TMP_InputField>().onEndEdit.Invoke(count);
			sale.BuyNowPriceDiscreteInput.GetComponentInChildren<TMP_InputField>().onEndEdit.Invoke(price);
			Click(sale.SaleButton);
			// The card is fetched again after the sale and polled until its state is Selling.
			var card = Cards(market, 4)[0];
			Assert.True(PlayerLoopHost.RunUntil(() => card.ItemState == AuctionItemState.Selling, 10), "the lot is on sale");
			return card;
		}

		[Fact]
		public void AnOwnLotIsPutOnTheMarketAndItsCoinsCollectedOnceSold()
		{
			Assert.True(Start());
			var market = OpenTrade<MarketPanelView>(GlobalMap.TradingMarketBuildingView);

			var card = PutOnSale(market, "4", "20");

			// 10 - 4 = 6 left, both in the client and in the stored profile.
			Assert.Equal(10 - 4, Count(157));
			Assert.Equal(10 - 4, StoredProduct(157));
			var stored = MarketLots.Single();
			Assert.Equal(card.CurrentLot.LotId.Value, GameState.Int(stored["id"]));
			// The tuple checks the stored product, count and price in one assertion: (157, 4, 20).
			Assert.Equal((157, 4, 20), (GameState.Int(stored["product_id"]), GameState.Int(stored["count"]), GameState.Int(stored["total_price"])));

			// another city buys it: the market tab, opened again, shows it sold; its coins are collected
			stored["status"] = 5;
			PressBack(); // the trade panel is left
			Assert.True(PlayerLoopHost.RunUntil(() => !UIManager.GetPanel<TradeView>().Visible, 5));
			// Reopening the tab reloads its lots from the server, where the changed status is
			// seen, so the first card then reports Saled.
			market = OpenTrade<MarketPanelView>(GlobalMap.TradingMarketBuildingView);
			card = Cards(market, 4)[0];
			Assert.Equal(AuctionItemState.Saled, card.ItemState);
			Press(card.GetComponentInChildren<PurchasedLotView>(), "_collectButton");
			// Collecting empties the slot and adds the lot's price: 1000 + 20 = 1020 coins, and
			// the server keeps no lot.
			Assert.True(PlayerLoopHost.RunUntil(() => card.ItemState == AuctionItemState.Empty, 10));

			Assert.Equal(1000 + 20, Resources.SoftCurrency);
			Assert.Equal(1000 + 20, Stored("nano_coins"));
			Assert.Empty(MarketLots);
		}

		[Fact]
		public void APlayerWithoutProductsPutsNoLotOnSale()
		{
			// Emptying user_products before Start means the loaded profile has no products to
			// offer for sale.
			Profile["user_products"] = new JsonObject();
			Assert.True(Start());
			var market = OpenTrade<MarketPanelView>(GlobalMap.TradingMarketBuildingView);

			Press(Cards(market, 4)[0].GetComponentInChildren<EmptyLotView>(), "_emptySlotButton");
			var sale = UIManager.GetPanel<TradeView>().GetComponentInChildren<SaleSubView>();
			Assert.True(sale.Visible, "the sale panel is shown");
			// The sale button stays disabled, and no lot reaches the server.
			Assert.False(sale.SaleButton.IsInteractable());
			Assert.Empty(MarketLots);
		}

		[Fact]
		public void AnOwnLotIsClosedForItsPremiumPriceAndATradeSlotAdded()
		{
			Assert.True(Start());
			var market = OpenTrade<MarketPanelView>(GlobalMap.TradingMarketBuildingView);
			// A lot of 2 for 10 coins, so that there is a selling lot to cancel.
			var card = PutOnSale(market, "2", "10");

			Press(card.GetComponentInChildren<SellingLotView>(), "_cancelLotButton");
			// Without the true flag, only the active confirm popup is found, so Single expects
			// exactly one to be open.
			var remove = market.GetComponentsInChildren<ConfirmTradeItemPopup>().Single();
			Press(remove, "_removeByPremButton");
			ConfirmPremiumPurchase();
			Assert.True(PlayerLoopHost.RunUntil(() => card.ItemState == AuctionItemState.Empty, 10), "the lot is closed");
			// Closing the lot costs one premium coin: 50 - 1 = 49.
			Assert.Equal(50 - 1, Resources.HardCurrency);
			Assert.Equal(50 - 1, Stored("premium_coins"));
			Assert.Empty(MarketLots);

			// the new slot's card (its price 5)
			Press(Cards(market, 4)[3].GetComponentInChildren<NewSlotView>(), "_newSlotButton");
			// Card 3 of four is the new-slot card. Once its price of 5 is paid, the list grows to
			// five cards and the premium coins fall to 49 - 5 = 44.
			ConfirmPremiumPurchase();
			Assert.True(PlayerLoopHost.RunUntil(() => market.GetComponentsInChildren<TradeItemCard>().Length == 5, 10), "a slot is added");
			Assert.Equal(4, Get<IPlayerProfile>().AvailableTradeSlots);
			Assert.Equal(4, Stored("max_trade_slots"));
			Assert.Equal(50 - 1 - 5, Resources.HardCurrency);
			Assert.Equal(50 - 1 - 5, Stored("premium_coins"));
			// The next new-slot card, now card 4 of five, shows the price 10.
			Assert.Equal("10", Text(Cards(market, 5)[4].GetComponentInChildren<NewSlotView>(), "_newSlotPrice"));

			// the premium coins' bank button: the panel closes for the bank's premium tab (the billing not supported)
			Press(UIManager.GetPanel<TradeView>(), "PremiumBankButton");
			Assert.True(PlayerLoopHost.RunUntil(() => Popups.Get<PopupView>().Visible, 5));
			Assert.False(UIManager.GetPanel<TradeView>().Visible);
		}


		[Fact]
		public void TheCasinosFreeSpinIsPlayedAndItsRewardClaimed()
		{
			Assert.True(Start());
			var spun = false;
			// AddOnce registers a listener that is removed after its first dispatch.
			Get<SignalOnFreeSpinCompleted>().AddOnce(() => spun = true);

			TapGlobal(GlobalMap.CasinoBuildingView);
			var casino = UIManager.GetPanel<CasinoPanelView>();
			Assert.True(casino.FreeSpinButton.gameObject.activeSelf, "a free spin is offered");
			Click(casino.FreeSpinButton);

			var reward = Popups.Get<CasinoRewardPopupView>();
			// Twenty seconds allow the wheel's spin before the reward popup appears.
			Assert.True(PlayerLoopHost.RunUntil(() => reward.Visible, 20), "the reward is shown once the wheel stops");
			Assert.True(spun);
			// The stored spin time must lie within the last 60 s of the server state's Now.
			Assert.InRange(GameState.Long(Profile["casino_last"]), _server.State.Now - 60, _server.State.Now);
			Click(reward.ClaimButton);
			// Both conditions must hold at once: the popup is closed and the coins are at 1000 +
			// 100.
			Assert.True(PlayerLoopHost.RunUntil(() => !reward.Visible && Resources.SoftCurrency == 1000 + 100, 10));

			Assert.Equal(1000 + 100, Stored("nano_coins"));
			// The premium coins stay at 50, so the reward is coins only.
			Assert.Equal(50, Stored("premium_coins"));
			Assert.True(PlayerLoopHost.RunUntil(() => !casino.FreeSpinButton.gameObject.activeSelf, 10), "the next free spin waits a day");
		}

		[Fact]
		public void TheBurgerGameIsWonByMakingMoreThanTheOpponentAndItsRewardCollected()
		{
			Assert.True(Start());
			var condition = Get<IWinBurgerGameCondition>();
			// A target of one win, with evaluation started before play, lets the single game below
			// satisfy the condition.
			condition.TargetCountOfWins = 1;
			condition.StartEvaluateCondition();

			var results = PlayBurgers(1, 2, 3);

			Assert.True(condition.IsAchived, "the win is counted");
			// The server's last result: 250 against 125, a win.
			Assert.Equal((250, 125, true), (GameState.Int(Burgers["last"]["score"]), GameState.Int(Burgers["last"]["opponent_score"]), (bool)Burgers["last"]["win"]));
			Assert.Equal(1, GameState.Int(Burgers["wins"]));
			// Coins: 1000 - 50 bet + 120 reward = 1070, and the server stores 4 burger energy.
			Assert.Equal((1000 - 50 + 120, 4), (Stored("nano_coins"), Stored("burger_energy")));
			Click(results.transform.Find("_buttonCollect").GetComponent<Button>());
			// After Collect, the client shows the server's values.
			Assert.Equal((1000 - 50 + 120, 4), (Resources.SoftCurrency, Get<IPlayerProfile>().BurgersEnergy));
			Assert.True(UnityEngine.Object.FindObjectOfType<ChooseModeSubview>() != null, "back to the choice of mode");
			PressBack(); // the restaurant is left
			Assert.Null(UnityEngine.Object.FindObjectOfType<RestaurantPanelView>());
		}

		[Fact]
		public void TheBurgerGameIsLostByMakingLessThanTheOpponentAndTheBetIsGone()
		{
			Assert.True(Start());
			var condition = Get<IWinBurgerGameCondition>();
			condition.TargetCountOfWins = 1;
			condition.StartEvaluateCondition();

			// Only burger 1 is made, which is not enough to win.
			var results = PlayBurgers(1);

			Assert.False(condition.IsAchived);
			// 45 against 125 is recorded as a loss.
			Assert.Equal((45, 125, false), (GameState.Int(Burgers["last"]["score"]), GameState.Int(Burgers["last"]["opponent_score"]), (bool)Burgers["last"]["win"]));
			Assert.Equal((0, 1), (GameState.Int(Burgers["wins"]), GameState.Int(Burgers["losses"])));
			// Only the bet is gone: 1000 - 50 = 950.
			Assert.Equal((1000 - 50, 4), (Stored("nano_coins"), Stored("burger_energy")));
			Assert.False(results.transform.Find("_buttonCollect").gameObject.activeSelf, "nothing to collect");
			Click(results.transform.Find("_buttonReplay").GetComponent<Button>());
			Assert.Equal((1000 - 50, 4), (Resources.SoftCurrency, Get<IPlayerProfile>().BurgersEnergy));
			Assert.True(UnityEngine.Object.FindObjectOfType<ChooseModeSubview>() != null, "back to the choice of mode");
		}

		[Fact]
		public void TheCinemaHasNoVideoToOfferAndGivesNothing()
		{
			Assert.True(Start());
			// the cinema's tap
			Tap(Get<IGameManager>().GetMapView(new Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector>(1))
				.GetMapObjectById(new Id<AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject>(62)));
			// GetPanel fetches the cinema panel, and one second of game time lets it open before
			// its state is checked.
			var cinema = UIManager.GetPanel<CinemaPanelView>();
			PlayerLoopHost.Advance(1f);

			Assert.True(cinema.Visible);
			Assert.Equal(VideoStatus.NotEnabledVideo, cinema.VideoStatus);
			Assert.False(cinema.BottomButton.interactable, "nothing to play"); // its video button: the player's press does nothing
			// Nothing was given: both currencies are still at their starting 50 and 1000, in the
			// client and on the server.
			Assert.Equal((50, 1000), (Resources.HardCurrency, Resources.SoftCurrency));
			Assert.Equal((50, 1000), (Stored("premium_coins"), Stored("nano_coins")));
		}

		[Fact]
		public void TheBankSellsCoinsForPremiumRefusesADearerPackAndARealMoneyPackIsRefusedByTheBilling()
		{
			Assert.True(Start());
			// The full type name is used because the Hud namespace is not imported.
			var hud = UIManager.GetPanel<Assets.Scripts.Engine.UI.Views.Hud.HudView>();
			Press(hud, "SoftBankButton");
			var soft = UIManager.GetPanel<SoftTabView>();
			Assert.True(soft.Visible, "the bank's coins tab is shown");
			var packs = soft.GetComponentsInChildren<SoftItem>();
			// The packs cost 10 and 60 premium coins, in that order.
			Assert.Equal(new[] { 10, 60 }, packs.Select(p => p.HardCost));

			Press(packs[0], "PurchaseButton");
			ConfirmPremiumPurchase();
			// Ten premium coins buy 500 coins: 1000 + 500, and 50 - 10 = 40 premium.
			Assert.True(PlayerLoopHost.RunUntil(() => Resources.SoftCurrency == 1000 + 500, 10));
			Assert.Equal(50 - 10, Resources.HardCurrency);
			Assert.Equal((50 - 10, 1000 + 500), (Stored("premium_coins"), Stored("nano_coins")));

			// 60 premium coins: more than the player has, the not-enough-money popup
			Press(packs[1], "PurchaseButton");
			// Sixty is more than the 40 premium coins left, so the not-enough-money popup shows.
			Assert.True(PlayerLoopHost.RunUntil(() => Popups.Get<NotEnoughMoneyPopupView>().Visible, 5));
			Press(Popups.Get<NotEnoughMoneyPopupView>(), "CloseButton");
			Assert.Equal((50 - 10, 1000 + 500), (Stored("premium_coins"), Stored("nano_coins")));

			// the premium coins' tab: the billing stand-in is not supported, its popup says so, no pack is offered nor paid
			Press(soft, "CloseButton");
			// One second lets the coins tab close before the HUD's bank button is pressed.
			PlayerLoopHost.Advance(1);
			Press(hud, "BankButton");
			var notSupported = Popups.Get<PopupView>();
			Assert.True(PlayerLoopHost.RunUntil(() => notSupported.Visible, 5), "the billing is not supported");
			// The premium tab stays hidden and offers no PremiumItem, inactive ones included.
			Assert.False(UIManager.GetPanel<HardTabView>().Visible);
			Assert.Empty(UIManager.GetPanel<HardTabView>().GetComponentsInChildren<PremiumItem>(true));
			Assert.Equal(50 - 10, Stored("premium_coins"));
			Press(notSupported, "CancelButton"); // its cancel button closes it
			Assert.False(notSupported.Visible);
		}
	}
}
