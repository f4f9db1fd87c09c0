using System.Text.Json.Nodes;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI.Extensions.FriendListPanel;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.InGameNotifications;
using AllaVex.GameLogic.InGameNotifications.Extensions;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.SocialCommunicator.api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameServer;
using Assets.LanraRa.Utilities;
using DDNA = DeltaDNA.DDNA;
using Assets.Scripts.Engine.UI.Views.FriendVisit;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using UnityEngine;
using UnityEngine.UI;
using AllaVex.Engine.UI.Components;
using Assets.Scripts.Engine.UI.Views.Bank;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel;
using TMPro;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The social part of the services (issue 13): Facebook sign-in, the friends and their cities, gifts and
	/// asks for help, and the analytics events of the player's actions.</summary>
	[Collection("GameServer")]
	public class SocialTests : GameTest
	{
		private const string FriendSocialId = "fb-2";
		public SocialTests(GameServerFixture server) : base(server)
		{
			DDNA.RecordedEvents.Clear();
		}

		private static ISocialNetworkCommunicator Facebook =>
			AllaVexGameContext.InjectionBinder.GetInstance<ISocialNetworkCommunicator>(SocialNetworkCommunicatorTypes.Secondary);

		private JsonObject StoredFriend => (JsonObject)_server.State.Player("friends")[0];

		private static List<FriendCity> LoadFriends(params string[] socialIds)
		{
			List<FriendCity> friends = null;
			Get<IServerCommunicator>().GetFriendCitiesList(socialIds.ToList(), Facebook.SocialNetworkName, list => friends = list);
			Assert.True(PlayerLoopHost.RunUntil(() => friends != null, 10), "the friends' cities from the server");
			return friends;
		}

		private static GameObject Part(Component view, string field) =>
			(GameObject)view.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(view);

		[Fact]
		public void SigningInWithFacebookIsTriedAndTheNotSignedInPathRuns()
		{
			Assert.True(Start());
			var results = new List<AuthorizeResult>();
			Get<SignalOnAuthorizeSocialProfile>().AddListener(results.Add);

			UIManager.GetPanel<HudView>().transform.Find("_friendsButton").GetComponent<Button>().onClick.Invoke(); // the HUD's friends button
			var panel = UIManager.GetPanel<FriendListPanelView>();
			Assert.True(panel.Visible);
			panel.OnAuthorizeButtonClick();
			PlayerLoopHost.Frame(0.02f);

			var result = Assert.Single(results);
			Assert.False(result.IsAuthorized);
			Assert.Same(Facebook, result.SocialNetworkCommunicator);
			Assert.False(Facebook.IsUserAuthorized);
			Assert.False(Facebook.ActiveProfile.authenticated);
			Assert.True(Part(panel, "_facebookLoginBody").activeSelf);
			Assert.False(Part(panel, "_friendsListBody").activeSelf);
		}

		[Fact]
		public void TheFriendsCitiesLoadFromTheServerAndAFriendsCityIsVisitedAndLeft()
		{
			Assert.True(Start());
			var manager = Get<IGameManager>();
			var ownIds = manager.GetMap(new Id<IBusinessSector>(1)).MapObjects.Select(o => o.MapID.Value).OrderBy(i => i).ToList();

			var friend = Assert.Single(LoadFriends(FriendSocialId, "fb-not-playing"));
			Assert.Equal(2, friend.friend_id.Value);
			Assert.Equal(5, friend.friend_level);
			Assert.Equal("Friendville", friend.playerCity[0].name);

			// FriendListPanelView.VisitFriendCity (its items need a signed-in player): the friend's city as a preview, once the
			// start's loader has gone
			Assert.True(PlayerLoopHost.RunUntil(() => !UIManager.GetPanel<LoaderPanelView>().Visible, 10), "the start's loader hidden");
			var loaded = 0;
			Get<SignalOnFinishLoadCityMapSequence>().AddListener(data => loaded++);
			var city = friend.playerCity[0];
			manager.LoadCityMapSectorPreview(new Id<IPlayerProfile>(city.bssSectors[0].player_id), city.id,
				new Id<IBusinessSector>(city.bssSectors[0].section_type), city.bssSectors.Select(s => new Id<IBusinessSector>(s.section_type)).ToList(), friend);
			Assert.True(PlayerLoopHost.RunUntil(() => loaded == 1, 30), "the friend's city loaded");

			Assert.True(manager.IsFriendMode);
			Assert.Same(friend, manager.FriendCityInfo);
			var storedIds = ((JsonArray)StoredFriend["_maps"]["1"]["map_buildings"]).Select(b => GameState.Int(b["building_map_id"])).OrderBy(i => i);
			Assert.Equal(storedIds, manager.GetMap(new Id<IBusinessSector>(1)).MapObjects.Select(o => o.MapID.Value).OrderBy(i => i));

			// the friend visit panel shows over the friend's city; its back button leads home
			var visit = UIManager.GetPanel<FriendVisitView>();
			Assert.True(PlayerLoopHost.RunUntil(() => visit.Visible, 10), "the friend visit panel");
			visit.transform.Find("BackButton").GetComponent<Button>().onClick.Invoke();
			Assert.True(PlayerLoopHost.RunUntil(() => loaded == 2, 30), "the player's city loaded again");
			Assert.True(PlayerLoopHost.RunUntil(() => !visit.Visible, 10), "the friend visit panel hidden at home");
			Assert.False(manager.IsFriendMode);
			Assert.Null(manager.FriendCityInfo);
			Assert.Equal(ownIds, manager.GetMap(new Id<IBusinessSector>(1)).MapObjects.Select(o => o.MapID.Value).OrderBy(i => i));
		}

		[Fact]
		public void AGiftIsSentAReceivedOneTakenAndHelpIsAsked()
		{
			// a friend's gift waits in the player's mail
			((JsonArray)_server.State.Player("notifications")).Add(new JsonObject
			{
				["id"] = 60, ["created_at"] = 1700000000, ["is_read"] = false, ["type"] = 4, ["title"] = "A gift", ["message"] = "From a friend",
				["rules"] = new JsonObject { ["product_id"] = 157, ["count"] = 3 },
			});
			Assert.True(Start());
			var mail = Get<IInGameNotificationsManager>();
			var resources = Get<IPlayerProfile>().PlayerResources;

			// FriendListPanelView.SendGift and AskForHelp (the friend item's buttons)
			var gift = Get<IGiftNotification>();
			gift.Initialize(FriendSocialId);
			mail.SendNotification(gift);
			var help = Get<IHelpNotification>();
			help.Initialize(FriendSocialId, new Id<Product>(145), 2);
			mail.SendNotification(help);
			Assert.True(PlayerLoopHost.RunUntil(() => ((JsonArray)StoredFriend["helps"]).Count == 2, 10), "the gift and the ask for help on the server");
			var helps = Assert.Single(LoadFriends(FriendSocialId)).helps;
			Assert.Contains(helps, h => h.type == 2 && h.friend_id.Value == 2);
			Assert.Contains(helps, h => h.type == AskFriendTypes.Ask && h.product_id.Value == 145);

			// the received gift is taken: its product goes to the warehouse
			Assert.True(PlayerLoopHost.RunUntil(() => mail.InGameNotifications.Any(n => n.NotificationId.Value == 60), 10), "the gift in the mail");
			var received = (IGiftNotification)mail.InGameNotifications.Single(n => n.NotificationId.Value == 60);
			Assert.Equal(157, received.GiftProduct.ProductId.Value);
			var before = resources.GetProductCount(new Id<Product>(157));
			mail.UseNotification(Get<IPlayerProfile>().UserCity.Id, received.NotificationId);
			Assert.True(PlayerLoopHost.RunUntil(() => !mail.InGameNotifications.Contains(received), 10), "the gift taken");
			Assert.Equal(before + 3, resources.GetProductCount(new Id<Product>(157)));
			Assert.Equal(10 + 3, GameState.Int(_server.State.Profile["user_products"]["157"]));

			// help asked of the friend again the same day: the server refuses it and its error popup shows
			mail.SendNotification(help);
			var error = ((Assets.Scripts.Engine.UI.Views.Popups.PopupsManager)Get<Assets.Scripts.Engine.UI.Views.Popups.IPopupManager>())
				.Get<Assets.Scripts.Engine.UI.Views.Popups.PopupView>();
			Assert.True(PlayerLoopHost.RunUntil(() => error.Visible, 10), "the refusal's popup");
			Assert.EndsWith("422", error.transform.Find("HeaderText").GetComponent<TMPro.TMP_Text>().text);
			Assert.Equal(2, ((JsonArray)StoredFriend["helps"]).Count);
		}

		[Fact]
		public void AGiftCardIsChosenConfirmedWithItsEmailAndPaidInNanoGems()
		{
			_server.State.Profile["nano_gems"] = 60;
			Assert.True(Start());
			Click(UIManager.GetPanel<HudView>().transform.Find("_gameObjectNanoGems").GetComponent<Button>()); // the HUD's gems button
			var panel = UIManager.GetPanel<NanoGemsPanelView>();
			Assert.True(panel.Visible);

			// the country chosen: its cards show; the $5 card (50 gems) is collected
			panel.GetComponentInChildren<DropDownListItem>(true).GetComponent<Button>().onClick.Invoke();
			var card = panel.GetComponentsInChildren<GiftCardItemView>(true).Single(c => c.Quantity == "5");
			Assert.True(card.gameObject.activeSelf);
			Click(card.transform.Find("_collectButton").GetComponent<Button>());
			var confirmation = UIManager.GetPanel<GiftConfirmationPopUp>();
			Assert.True(confirmation.Visible);
			Assert.Equal("$5", confirmation.transform.Find("_giftQuantityText").GetComponent<TMP_Text>().text);
			TMP_InputField Input(string field) => confirmation.transform.Find(field).GetComponent<TMP_InputField>();
			var confirm = confirmation.transform.Find("_confirmButton").GetComponent<Button>();

			// without an e-mail nothing is bought; with it the card is bought for its gems
			Input("_userNameInput").text = "Ann";
			Click(confirm);
			PlayerLoopHost.Advance(1f);
			Assert.True(confirmation.Visible);
			Input("_emailInput").text = "ann@example.com";
			Click(confirm);
			Assert.True(PlayerLoopHost.RunUntil(() => !confirmation.Visible, 10), "the gift card bought");
			Assert.Equal(10, Get<IPlayerProfile>().PlayerResources.NanoGems);
			Assert.Equal(10, GameState.Int(_server.State.Profile["nano_gems"]));
			var bought = _server.State.Profile["_gift_cards"][0];
			Assert.Equal(("ann@example.com", "Ann", 5, "US"), ((string)bought["email"], (string)bought["name"], GameState.Int(bought["amount"]), (string)bought["country"]));
			PressBack(); // the panel is left
			Assert.False(panel.Visible);
		}

		[Fact]
		public void AnalyticsEventsOfARefusedPurchaseABuildingBuiltAndALevelUpReachTheAnalyticsService()
		{
			_server.State.Profile["experience"] = 95;
			Assert.True(Start());
			Assert.True(DDNA.Instance.HasStarted);
			List<DDNA.RecordedEvent> Events(string name) => DDNA.RecordedEvents.Where(e => e.Name == name).ToList();

			// a purchase refused: a lot dearer than the player's coins
			var auction = Get<IAuctionData>();
			var loaded = false;
			auction.LoadShopLots(Assets.Scripts.Engine.UI.Views.Trade.Items.ProductsFilterType.Supply, () => loaded = true);
			Assert.True(PlayerLoopHost.RunUntil(() => loaded, 10));
			auction.BuyoutLot(auction.ShopLots.Single(l => l.LotId.Value == 103));
			Assert.True(PlayerLoopHost.RunUntil(() => Events("uiInteraction").Any(e => (string)e.Parameters["UIName"] == "NoEnoughtSoft"), 10));
			Assert.Empty(Events("auction"));

			// a building built: its start, with what it cost
			var model = Get<IMapObjectsGenerator>().GetMapObjectModel(new Id<IMapObjectType>(142), 0);
			model.MapID = new Id<IMapObject>(-1);
			model.SectorId = new Id<IBusinessSector>(1);
			Get<IGameManager>().GetMap(new Id<IBusinessSector>(1)).MountObject(model, new Vector2F(22, 22));
			var build = Assert.Single(Events("buildStart"));
			Assert.Equal(model.Name, build.Parameters["buildingName"]);
			Assert.Contains(Events("transaction"), e => (string)e.Parameters["transactionName"] == "Build Building");

			// once built, its experience levels the player up
			Assert.True(PlayerLoopHost.RunUntil(() => model.MapID.Value > 0, 10));
			_server.State.AdvanceTime(30);
			Assert.True(PlayerLoopHost.RunUntil(() => Events("levelUp").Any(), 40), "the level-up event");
			Assert.Equal(2, Events("levelUp").Single().Parameters["userLevel"]);
		}
	}
}
