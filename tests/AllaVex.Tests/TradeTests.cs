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
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>Trade (the shop's lots, the player's own market), the casino, the restaurant's burger game and the bank, from the start against the server stand-in.</summary>
	[Collection("GameServer")]
	public class TradeTests : GameTest
	{
		public TradeTests(GameServerFixture server) : base(server)
		{
		}

		private static PopupsManager Popups => (PopupsManager)Get<IPopupManager>();
		private static IPlayerResources Resources => Get<IPlayerProfile>().PlayerResources;
		private static int Count(int productId) => Resources.GetProductCount(new Id<Product>(productId));
		private JsonObject Profile => _server.State.Profile;
		private int Stored(string field) => GameState.Int(Profile[field]);
		private int StoredProduct(int productId) => GameState.Int(Profile["user_products"]?[productId.ToString()]);
		private JsonArray MarketLots => (JsonArray)_server.State.Player("trade-lots");
		private JsonNode Burgers => _server.State.Player("restaurant");

		/// <summary>A burger game as the player plays it: the burger building's tap shows the restaurant, the first mode is
		/// chosen, the opponent found, the game started; the burgers named are made by dragging their ingredients onto
		/// them, then the game's time runs out and the server has its result. The results screen.</summary>
		private ResultsSubview PlayBurgers(params int[] burgerIds)
		{
			Get<SignalShowRestaurantPanel>().Dispatch();
			var panel = UnityEngine.Object.FindObjectOfType<RestaurantPanelView>();
			Assert.True(panel != null, "the restaurant is shown");
			panel.GetComponentsInChildren<ModeItem>()[0].OnPlayClick();
			Assert.True(PlayerLoopHost.RunUntil(() => Resources.SoftCurrency == 1000 - 50, 10), "the opponent is found, the bet taken");
			panel.GetComponentInChildren<OpponentSearchingSubview>().OnStartClick();
			Assert.True(PlayerLoopHost.RunUntil(() => panel.GameSubview.gameObject.activeSelf, 10), "the game starts");

			foreach (var id in burgerIds)
			{
				foreach (var ingredient in (JsonArray)((JsonArray)Burgers["burgers"]).Single(b => GameState.Int(b["id"]) == id)["i"])
				{
					var dragged = panel.GetComponentsInChildren<IngredientContainerView>()
						.Single(c => c.DraggableIngredient.IngredientType == (IngredientType)GameState.Int(ingredient)).DraggableIngredient;
					dragged.OnBeginDrag(null);
					IPointerEnterHandler slot = panel.GetComponentsInChildren<BurgerSlot>().Single(s => s.BurgerItem.BurgerId == id);
					slot.OnPointerEnter(null);
					dragged.OnEndDrag(null);
					PlayerLoopHost.Advance(0.5f);
				}
			}
			PlayerLoopHost.Advance(30f);
			Assert.True(PlayerLoopHost.RunUntil(() => Burgers["last"] != null, 10), "the server has the game's result");
			var results = panel.GetComponentInChildren<ResultsSubview>(true);
			Assert.True(PlayerLoopHost.RunUntil(() => results.gameObject.activeSelf, 5), "the results are shown");
			return results;
		}

		/// <summary>The shop tab's UpdateUserAuctionData: the lots of a product filter, as the panel lists them.</summary>
		private static List<ILot> LoadShop(ProductsFilterType filter)
		{
			var loaded = false;
			Get<IAuctionData>().LoadShopLots(filter, () => loaded = true);
			Assert.True(PlayerLoopHost.RunUntil(() => loaded, 10));
			return Get<IAuctionData>().ShopLots;
		}

		/// <summary>The market tab's OnLotCreated: a lot of the warehouse's product in a slot.</summary>
		private static ILot CreateLot(int slot, int productId, int amount, int price)
		{
			ILot created = null;
			var product = Get<IProductsData>().GetProduct(new Id<Product>(productId));
			Get<IAuctionData>().CreateNewLot(slot, product, amount, price, lot => created = lot);
			Assert.True(PlayerLoopHost.RunUntil(() => created != null, 10));
			return created;
		}

		/// <summary>The player's tap on the confirm button of the premium purchase popup.</summary>
		private static void ConfirmPremiumPurchase()
		{
			var buy = Popups.Get<BuyPopupView>();
			Assert.True(PlayerLoopHost.RunUntil(() => buy.Visible, 5), "the premium purchase popup is shown");
			buy.OnConfirmPressed();
		}

		[Fact]
		public void TheShopListsTheLotsOfAFilterAndALotIsBoughtOut()
		{
			Assert.True(Start());
			var lots = LoadShop(ProductsFilterType.Supply);
			Assert.Equal(new[] { 101, 102, 103 }, lots.Select(l => l.LotId.Value).OrderBy(i => i));
			Assert.All(lots, l => Assert.NotNull(l.Product));
			Assert.Empty(LoadShop(ProductsFilterType.Industry));

			var lot = LoadShop(ProductsFilterType.Supply).Single(l => l.LotId.Value == 101);
			ILot purchased = null;
			Get<TradePurchasedSignal>().AddOnce(l => purchased = l);
			AuctionActionResult? result = null;
			Get<IAuctionData>().BuyoutLot(lot, r => result = r);
			Assert.True(PlayerLoopHost.RunUntil(() => result != null, 10));

			Assert.Equal(AuctionActionResult.Done, result);
			Assert.Same(lot, purchased);
			Assert.Equal(1000 - 30, Resources.SoftCurrency);
			Assert.Equal(10 + 3, Count(157));
			Assert.Equal(1000 - 30, Stored("nano_coins"));
			Assert.Equal(10 + 3, StoredProduct(157));
			Assert.DoesNotContain(LoadShop(ProductsFilterType.Supply), l => l.LotId.Value == 101);
		}

		[Fact]
		public void BuyingOutWithoutTheCoinsIsRefusedAndOffersTheBank()
		{
			Assert.True(Start());
			var dear = LoadShop(ProductsFilterType.Supply).Single(l => l.LotId.Value == 103);

			AuctionActionResult? result = null;
			Get<IAuctionData>().BuyoutLot(dear, r => result = r);
			var popup = Popups.Get<NotEnoughMoneyPopupView>();
			Assert.True(PlayerLoopHost.RunUntil(() => popup.Visible, 5));
			popup.Hide();
			Assert.True(PlayerLoopHost.RunUntil(() => result != null, 5));

			Assert.Equal(AuctionActionResult.NotEnoughMoney, result);
			Assert.Equal(1000, Resources.SoftCurrency);
			Assert.Equal(5, Count(145));
			Assert.Equal(1000, Stored("nano_coins"));
			Assert.Contains(LoadShop(ProductsFilterType.Supply), l => l.LotId.Value == 103);
		}

		[Fact]
		public void AnOwnLotIsCreatedFromTheWarehouseAndItsCoinsCollectedOnceSold()
		{
			Assert.True(Start());
			ILot announced = null;
			Get<SignalOnCreateNewLot>().AddOnce(l => announced = l);

			var lot = CreateLot(1, 157, 4, 20);

			Assert.Same(lot, announced);
			Assert.Equal(10 - 4, Count(157));
			Assert.Equal(10 - 4, StoredProduct(157));
			var stored = MarketLots.Single();
			Assert.Equal(lot.LotId.Value, GameState.Int(stored["id"]));
			Assert.Equal(20, GameState.Int(stored["total_price"]));

			// another city buys it: the server reports it sold, the market tab loads it so, its coins are collected
			stored["status"] = 5;
			List<ILot> mine = null;
			Get<IAuctionData>().LoadUserTradeData(l => mine = l);
			Assert.True(PlayerLoopHost.RunUntil(() => mine != null, 10));
			var sold = mine.Single();
			Assert.Equal(LotStatus.Saled, sold.Status);

			ILot saled = null;
			Get<TradeSaledSignal>().AddOnce(l => saled = l);
			Get<IAuctionData>().CollectLotCoins(sold, _ => { });
			Assert.True(PlayerLoopHost.RunUntil(() => saled != null, 10));

			Assert.Equal(1000 + 20, Resources.SoftCurrency);
			Assert.Equal(1000 + 20, Stored("nano_coins"));
			Assert.Empty(MarketLots);
		}

		[Fact]
		public void AnOwnLotIsClosedForItsPremiumPriceAndASoldOneCannotBe()
		{
			Assert.True(Start());
			var lot = CreateLot(1, 157, 2, 10);
			var sold = CreateLot(2, 145, 1, 5);
			MarketLots.Single(l => GameState.Int(l["id"]) == sold.LotId.Value)["status"] = 5;

			AuctionActionResult? result = null;
			Get<IAuctionData>().CloseLot(lot, r => result = r, () => { });
			ConfirmPremiumPurchase();
			Assert.True(PlayerLoopHost.RunUntil(() => result != null, 10));

			Assert.Equal(AuctionActionResult.Done, result);
			Assert.Equal(50 - 1, Resources.HardCurrency);
			Assert.Equal(50 - 1, Stored("premium_coins"));
			Assert.DoesNotContain(MarketLots, l => GameState.Int(l["id"]) == lot.LotId.Value);

			// sold meanwhile: the server refuses, nothing is paid
			result = null;
			Get<IAuctionData>().CloseLot(sold, r => result = r, () => { });
			ConfirmPremiumPurchase();
			Assert.True(PlayerLoopHost.RunUntil(() => result != null, 10));
			Assert.Equal(AuctionActionResult.ItemWasPurchasedByAnotherPlayer, result);
			Assert.Equal(50 - 1, Resources.HardCurrency);
			Assert.Equal(50 - 1, Stored("premium_coins"));
			Assert.Single(MarketLots);
		}

		[Fact]
		public void ATradeSlotIsAddedForItsPriceWhichGrowsWithEachSlot()
		{
			Assert.True(Start());
			var auction = Get<IAuctionData>();
			Assert.Equal(5, auction.AdditionalSlotPrice);

			AuctionActionResult? result = null;
			auction.AddNewSlot(r => result = r);
			ConfirmPremiumPurchase();
			Assert.True(PlayerLoopHost.RunUntil(() => result != null, 10));

			Assert.Equal(AuctionActionResult.Done, result);
			Assert.Equal(4, Get<IPlayerProfile>().AvailableTradeSlots);
			Assert.Equal(4, Stored("max_trade_slots"));
			Assert.Equal(50 - 5, Resources.HardCurrency);
			Assert.Equal(50 - 5, Stored("premium_coins"));
			Assert.Equal(10, auction.AdditionalSlotPrice);
		}

		[Fact]
		public void TheCasinosFreeSpinIsPlayedAndItsRewardClaimed()
		{
			Assert.True(Start());
			var spun = false;
			Get<SignalOnFreeSpinCompleted>().AddOnce(() => spun = true);

			Get<IUIManager>().ShowPanel<CasinoPanelView>();
			var casino = UIManager.GetPanel<CasinoPanelView>();
			Assert.True(casino.FreeSpinButton.gameObject.activeSelf, "a free spin is offered");
			casino.FreeSpinButton.onClick.Invoke();

			var reward = Popups.Get<CasinoRewardPopupView>();
			Assert.True(PlayerLoopHost.RunUntil(() => reward.Visible, 20), "the reward is shown once the wheel stops");
			Assert.True(spun);
			Assert.InRange(GameState.Long(Profile["casino_last"]), _server.State.Now - 60, _server.State.Now);
			reward.ClaimButton.onClick.Invoke();
			Assert.True(PlayerLoopHost.RunUntil(() => !reward.Visible && Resources.SoftCurrency == 1000 + 100, 10));

			Assert.Equal(1000 + 100, Stored("nano_coins"));
			Assert.Equal(50, Stored("premium_coins"));
			Assert.True(PlayerLoopHost.RunUntil(() => !casino.FreeSpinButton.gameObject.activeSelf, 10), "the next free spin waits a day");
		}

		[Fact]
		public void TheBurgerGameIsWonByMakingMoreThanTheOpponentAndItsRewardCollected()
		{
			Assert.True(Start());
			var condition = Get<IWinBurgerGameCondition>();
			condition.TargetCountOfWins = 1;
			condition.StartEvaluateCondition();

			var results = PlayBurgers(1, 2, 3);

			Assert.True(condition.IsAchived, "the win is counted");
			Assert.Equal((250, 125, true), (GameState.Int(Burgers["last"]["score"]), GameState.Int(Burgers["last"]["opponent_score"]), (bool)Burgers["last"]["win"]));
			Assert.Equal(1, GameState.Int(Burgers["wins"]));
			Assert.Equal((1000 - 50 + 120, 4), (Stored("nano_coins"), Stored("burger_energy")));
			results.OnCollectRewardClick();
			Assert.Equal((1000 - 50 + 120, 4), (Resources.SoftCurrency, Get<IPlayerProfile>().BurgersEnergy));
		}

		[Fact]
		public void TheBurgerGameIsLostByMakingLessThanTheOpponentAndTheBetIsGone()
		{
			Assert.True(Start());
			var condition = Get<IWinBurgerGameCondition>();
			condition.TargetCountOfWins = 1;
			condition.StartEvaluateCondition();

			var results = PlayBurgers(1);

			Assert.False(condition.IsAchived);
			Assert.Equal((45, 125, false), (GameState.Int(Burgers["last"]["score"]), GameState.Int(Burgers["last"]["opponent_score"]), (bool)Burgers["last"]["win"]));
			Assert.Equal((0, 1), (GameState.Int(Burgers["wins"]), GameState.Int(Burgers["losses"])));
			Assert.Equal((1000 - 50, 4), (Stored("nano_coins"), Stored("burger_energy")));
			results.OnCollectRewardClick();
			Assert.Equal((1000 - 50, 4), (Resources.SoftCurrency, Get<IPlayerProfile>().BurgersEnergy));
		}

		[Fact]
		public void TheCinemaHasNoVideoToOfferAndGivesNothing()
		{
			Assert.True(Start());
			Get<IUIManager>().ShowPanel<CinemaPanelView>();
			var cinema = UIManager.GetPanel<CinemaPanelView>();
			PlayerLoopHost.Advance(1f);

			Assert.True(cinema.Visible);
			Assert.Equal(VideoStatus.NotEnabledVideo, cinema.VideoStatus);
			Assert.False(cinema.BottomButton.interactable, "nothing to play");

			cinema.OnVideoButtonPress();
			PlayerLoopHost.Advance(1f);
			Assert.Equal(VideoStatus.NotEnabledVideo, cinema.VideoStatus);
			Assert.Equal((50, 1000), (Resources.HardCurrency, Resources.SoftCurrency));
			Assert.Equal((50, 1000), (Stored("premium_coins"), Stored("nano_coins")));
		}

		[Fact]
		public void TheBankSellsCoinsForPremiumAndARealMoneyPackIsRefusedByTheBilling()
		{
			Assert.True(Start());
			var bundles = Get<ISoftCurrencyBundlesData>().SoftCurrencyBundles;
			Assert.Equal(new[] { 10, 60 }, bundles.Select(b => b.HardCurrencyPrice).OrderBy(p => p));
			var packs = Get<IBillingsItemsData>().BillingItems;
			Assert.Equal(new[] { 100, 600 }, packs.Select(p => p.PremiumCoins).OrderBy(c => c));

			bool? bought = null;
			bundles.Single(b => b.HardCurrencyPrice == 10).BuyBundle(r => bought = r);
			Assert.True(PlayerLoopHost.RunUntil(() => bought != null, 10));
			Assert.True(bought);
			Assert.Equal((50 - 10, 1000 + 500), (Resources.HardCurrency, Resources.SoftCurrency));
			Assert.Equal((50 - 10, 1000 + 500), (Stored("premium_coins"), Stored("nano_coins")));

			// the billing stand-in is not supported: the pack is inactive, the store is not asked, nothing is granted
			Assert.False(Get<AllaVex.GameLogic.Iap.api.IIapManager>().IsBillingSupported);
			bool? paid = null;
			packs.Single(p => p.PremiumCoins == 100).PurchaseItem(r => paid = r);
			PlayerLoopHost.RunUntil(() => paid != null, 2);
			Assert.False(paid);
			Assert.Equal(50 - 10, Resources.HardCurrency);
			Assert.Equal(50 - 10, Stored("premium_coins"));
		}

		[Fact]
		public void ACoinPackageDearerThanThePremiumCoinsIsRefusedWithoutAskingTheServer()
		{
			Assert.True(Start());
			bool? bought = null;
			Get<ISoftCurrencyBundlesData>().SoftCurrencyBundles.Single(b => b.HardCurrencyPrice == 60).BuyBundle(r => bought = r);
			Assert.False(bought);
			Assert.Equal((50, 1000), (Resources.HardCurrency, Resources.SoftCurrency));
			Assert.Equal((50, 1000), (Stored("premium_coins"), Stored("nano_coins")));
		}
	}
}
