/*
 * Covers the social services against the shared game server fixture: Facebook sign-in and
 * sign-out, visiting a friend's city, gifts and asks for help, taking a received gift, buying a
 * gift card with nano gems, and the analytics events that player actions record. Each test seeds
 * the server state, starts the game and acts through UI clicks or service calls. It pumps the
 * player loop until a condition holds, then checks both the client models and the server's stored
 * JSON. The friend's stored record, the social communicator and the recorded analytics list are
 * shared by the tests through helpers. The recorded list is cleared in the constructor, so each
 * test sees only its own events.
 */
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
	/// <summary>The social part of the services: Facebook sign-in, the friends and their cities, gifts and
	/// asks for help, and the analytics events of the player's actions.</summary>
	[Collection("GameServer")]
	public class SocialTests : GameTest
	{
		/// <summary>
		/// The social id of the one friend the server knows as a player.
		/// </summary>
		private const string FriendSocialId = "fb-2";
		public SocialTests(GameServerFixture server) : base(server)
		{
			// RecordedEvents is static, so without this clear the events of earlier tests would
			// leak into the analytics assertions.
			DDNA.RecordedEvents.Clear();
		}

		/// <summary>
		/// The communicator bound under the Secondary key is the one the friends list signs in
		/// with; every social check goes through it.
		/// </summary>
		private static ISocialNetworkCommunicator Facebook =>
			AllaVexGameContext.InjectionBinder.GetInstance<ISocialNetworkCommunicator>(SocialNetworkCommunicatorTypes.Secondary);

		/// <summary>
		/// Read afresh on each access, so loops that wait on it see the server's updates; the cast
		/// throws if the first friend entry is not a JSON object.
		/// </summary>
		private JsonObject StoredFriend => (JsonObject)_server.State.Player("friends")[0];

		/// <summary>
		/// Asks the server for the cities of the given social ids under the communicator's network
		/// name. It pumps the loop until the callback fires, failing the test after the limit of
		/// 10, and the returned list may be empty.
		/// </summary>
		private static List<FriendCity> LoadFriends(params string[] socialIds)
		{
			List<FriendCity> friends = null;
			Get<IServerCommunicator>().GetFriendCitiesList(socialIds.ToList(), Facebook.SocialNetworkName, list => friends = list);
			Assert.True(PlayerLoopHost.RunUntil(() => friends != null, 10), "the friends' cities from the server");
			return friends;
		}

		/// <summary>
		/// Reads a private instance field by reflection; if no such field exists, GetField returns
		/// null and the call throws.
		/// </summary>
		private static GameObject Part(Component view, string field) =>
			(GameObject)view.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(view);

		[Fact]
		public void ThePlayerSignsInGivesAFriendAGiftVisitsThemComesHomeAndSignsOut()
		{
			Assert.True(Start());
			var manager = Get<IGameManager>();
			// The player's own building ids, sorted, so the return home can be checked against
			// them.
			var ownIds = manager.GetMap(new Id<IBusinessSector>(1)).MapObjects.Select(o => o.MapID.Value).OrderBy(i => i).ToList();

			// No HUD click is made until the start's loader panel is hidden.
			Assert.True(PlayerLoopHost.RunUntil(() => !UIManager.GetPanel<LoaderPanelView>().Visible, 10), "the start's loader hidden");
			// the HUD's friends button: the list on its sign-in body (nobody signed in); its login button signs the player in
			Click(UIManager.GetPanel<HudView>().transform.Find("_friendsButton").GetComponent<Button>());
			var panel = UIManager.GetPanel<FriendListPanelView>();
			Assert.True(panel.Visible);
			Assert.False(Facebook.IsUserAuthorized);
			Click(Part(panel, "_facebookLoginBody").transform.Find("LoginButton").GetComponent<Button>());
			// The sign-in completes within the click, with no loop run needed.
			Assert.True(Facebook.IsUserAuthorized);
			Assert.Equal("Ann Player", Facebook.ActiveProfile.userName);
			Assert.False(Part(panel, "_facebookLoginBody").activeSelf);

			// the friends who play (fb-2; fb-3 does not) are the list's items; a gift is sent from one
			Assert.True(PlayerLoopHost.RunUntil(() => panel.GetComponentsInChildren<FriendItem>().Length > 0, 10), "the friends' items");
			// Only the friend who plays gets an item, so exactly one is expected.
			var item = Assert.Single(panel.GetComponentsInChildren<FriendItem>());
			Assert.Equal((FriendSocialId, "Bob Friend"), (item.UserProfile.id, item.UserProfile.userName));
			Assert.False(item.transform.Find("_askForHelp/_helpButton").gameObject.activeInHierarchy); // opened for no product: no ask for help
			var giftButton = item.transform.Find("_gift/_giftButton").GetComponent<Button>();
			Click(giftButton);
			// The gift becomes one entry in the friend's stored helps; the next lines check its
			// type and that the gift button is disabled.
			Assert.True(PlayerLoopHost.RunUntil(() => ((JsonArray)StoredFriend["helps"]).Count == 1, 10), "the gift on the server");
			Assert.Equal(2, GameState.Int(StoredFriend["helps"][0]["type"]));
			Assert.False(giftButton.IsInteractable());

			// the item's visit: the friend's city as a preview, the friend visit panel over it
			var loaded = 0;
			// Counts finished city-map loads: 1 after the visit, 2 after coming home.
			Get<SignalOnFinishLoadCityMapSequence>().AddListener(data => loaded++);
			Click(item.transform.Find("VisitButton").GetComponent<Button>());
			Assert.True(PlayerLoopHost.RunUntil(() => loaded == 1, 30), "the friend's city loaded");
			Assert.True(manager.IsFriendMode);
			Assert.Equal(2, manager.FriendCityInfo.friend_id.Value);
			var storedIds = ((JsonArray)StoredFriend["_maps"]["1"]["map_buildings"]).Select(b => GameState.Int(b["building_map_id"])).OrderBy(i => i);
			// The loaded sector holds exactly the friend's stored building ids, which proves it is
			// the friend's map and not the player's.
			Assert.Equal(storedIds, manager.GetMap(new Id<IBusinessSector>(1)).MapObjects.Select(o => o.MapID.Value).OrderBy(i => i));
			var visit = UIManager.GetPanel<FriendVisitView>();
			Assert.True(PlayerLoopHost.RunUntil(() => visit.Visible && visit.GetComponentsInChildren<FriendVisitItem>().Length > 0, 10), "the friend visit panel");

			// a second gift the same day, from the visit panel's item: the server refuses it and its error popup shows
			Click(Assert.Single(visit.GetComponentsInChildren<FriendVisitItem>()).transform.Find("_giftButton").GetComponent<Button>());
			// The shared popup view that the popup manager shows for the refusal.
			var error = ((Assets.Scripts.Engine.UI.Views.Popups.PopupsManager)Get<Assets.Scripts.Engine.UI.Views.Popups.IPopupManager>())
				.Get<Assets.Scripts.Engine.UI.Views.Popups.PopupView>();
			Assert.True(PlayerLoopHost.RunUntil(() => error.Visible, 10), "the refusal's popup");
			// The header ends with the HTTP status 422 that the server refused the second gift
			// with.
			Assert.EndsWith("422", error.transform.Find("HeaderText").GetComponent<TMPro.TMP_Text>().text);
			// The refusal adds nothing: the friend still has a single help entry.
			Assert.Single((JsonArray)StoredFriend["helps"]);

			// the visit panel's back button leads home
			Click(visit.transform.Find("BackButton").GetComponent<Button>());
			Assert.True(PlayerLoopHost.RunUntil(() => loaded == 2 && !visit.Visible, 30), "the player's city loaded again");
			Assert.False(manager.IsFriendMode);
			// Coming home restores exactly the player's own buildings.
			Assert.Equal(ownIds, manager.GetMap(new Id<IBusinessSector>(1)).MapObjects.Select(o => o.MapID.Value).OrderBy(i => i));

			// the settings panel's social button signs the player out
			Click(UIManager.GetPanel<HudView>().transform.Find("_settingsButton").GetComponent<Button>());
			var settings = UIManager.GetPanel<AllaVex.Engine.UI.Views.SettingsPanel.SettingsPanelView>();
			Assert.True(Part(settings, "_socialButtonEnabled").activeSelf);
			// With the player signed in, the same social button signs out, and the panel then
			// shows its disabled state.
			Click(settings.transform.Find("_socialButton").GetComponent<Button>());
			Assert.False(Facebook.IsUserAuthorized);
			Assert.True(Part(settings, "_socialButtonDisabled").activeSelf);
		}

		[Fact]
		public void AReceivedGiftIsTakenAndHelpIsAsked()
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

			// FriendListPanelView.AskForHelp (a friend item's help button, shown only for a product, which no screen gives)
			var help = Get<IHelpNotification>();
			// Asks the friend for 2 of product 145, set up the way the friend item's help button
			// would.
			help.Initialize(FriendSocialId, new Id<Product>(145), 2);
			mail.SendNotification(help);
			Assert.True(PlayerLoopHost.RunUntil(() => ((JsonArray)StoredFriend["helps"]).Count == 1, 10), "the ask for help on the server");
			// The ask is read back through the server's friend list, not only from the raw stored
			// JSON.
			Assert.Contains(Assert.Single(LoadFriends(FriendSocialId)).helps, h => h.type == AskFriendTypes.Ask && h.product_id.Value == 145);

			// the received gift is taken: its product goes to the warehouse
			Assert.True(PlayerLoopHost.RunUntil(() => mail.InGameNotifications.Any(n => n.NotificationId.Value == 60), 10), "the gift in the mail");
			var received = (IGiftNotification)mail.InGameNotifications.Single(n => n.NotificationId.Value == 60);
			Assert.Equal(157, received.GiftProduct.ProductId.Value);
			var before = resources.GetProductCount(new Id<Product>(157));
			mail.UseNotification(Get<IPlayerProfile>().UserCity.Id, received.NotificationId);
			Assert.True(PlayerLoopHost.RunUntil(() => !mail.InGameNotifications.Contains(received), 10), "the gift taken");
			// The warehouse grows by the gift rule's count of 3.
			Assert.Equal(before + 3, resources.GetProductCount(new Id<Product>(157)));
			// The server's stored count rises by the same 3 from its seeded 10.
			Assert.Equal(10 + 3, GameState.Int(_server.State.Profile["user_products"]["157"]));
		}

		[Fact]
		public void AGiftCardIsChosenConfirmedWithItsEmailAndPaidInNanoGems()
		{
			// 60 gems, so the 50-gem card leaves 10, as the later asserts expect.
			_server.State.Profile["nano_gems"] = 60;
			Assert.True(Start());
			Click(UIManager.GetPanel<HudView>().transform.Find("_gameObjectNanoGems").GetComponent<Button>()); // the HUD's gems button
			var panel = UIManager.GetPanel<NanoGemsPanelView>();
			Assert.True(panel.Visible);

			// the country chosen: its cards show; the $5 card (50 gems) is collected
			Click(panel.GetComponentInChildren<DropDownList>().GetComponent<Button>()); // the countries' list dropped
			Click(panel.GetComponentInChildren<DropDownListItem>().GetComponent<Button>());
			// The true argument includes inactive cards; the next assert shows that choosing the
			// country activated this one.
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
			// With only a name filled in, confirming leaves the popup open and buys nothing.
			Assert.True(confirmation.Visible);
			Input("_emailInput").text = "ann@example.com";
			Click(confirm);
			Assert.True(PlayerLoopHost.RunUntil(() => !confirmation.Visible, 10), "the gift card bought");
			Assert.Equal(10, Get<IPlayerProfile>().PlayerResources.NanoGems);
			Assert.Equal(10, GameState.Int(_server.State.Profile["nano_gems"]));
			var bought = _server.State.Profile["_gift_cards"][0];
			// The stored purchase carries the entered e-mail and name, the card's amount and the
			// country chosen from the list.
			Assert.Equal(("ann@example.com", "Ann", 5, "US"), ((string)bought["email"], (string)bought["name"], GameState.Int(bought["amount"]), (string)bought["country"]));
			PressBack(); // the panel is left
			Assert.False(panel.Visible);
		}

		[Fact]
		public void AnalyticsEventsOfARefusedPurchaseABuildingBuiltAndALevelUpReachTheAnalyticsService()
		{
			// Experience 95 puts the player just short of the next level, so the new building's
			// experience levels them up.
			_server.State.Profile["experience"] = 95;
			Assert.True(Start());
			Assert.True(DDNA.Instance.HasStarted);
			List<DDNA.RecordedEvent> Events(string name) => DDNA.RecordedEvents.Where(e => e.Name == name).ToList();

			// a purchase refused: a lot dearer than the player's coins
			var auction = Get<IAuctionData>();
			var loaded = false;
			auction.LoadShopLots(Assets.Scripts.Engine.UI.Views.Trade.Items.ProductsFilterType.Supply, () => loaded = true);
			Assert.True(PlayerLoopHost.RunUntil(() => loaded, 10));
			// Lot 103 costs more than the player's coins, so the buyout is refused on the client:
			// an "uiInteraction" event is recorded and no "auction" event.
			auction.BuyoutLot(auction.ShopLots.Single(l => l.LotId.Value == 103));
			Assert.True(PlayerLoopHost.RunUntil(() => Events("uiInteraction").Any(e => (string)e.Parameters["UIName"] == "NoEnoughtSoft"), 10));
			Assert.Empty(Events("auction"));

			// a building built: its start, with what it cost
			var model = Get<IMapObjectsGenerator>().GetMapObjectModel(new Id<IMapObjectType>(142), 0);
			// A map id of -1 marks a model the server has not stored; the test later waits for the
			// positive id it gets once the server accepts the build.
			model.MapID = new Id<IMapObject>(-1);
			model.SectorId = new Id<IBusinessSector>(1);
			Get<IGameManager>().GetMap(new Id<IBusinessSector>(1)).MountObject(model, new Vector2F(22, 22));
			// The "buildStart" event and the build's transaction are recorded within the mount
			// call, before the server answers.
			var build = Assert.Single(Events("buildStart"));
			Assert.Equal(model.Name, build.Parameters["buildingName"]);
			Assert.Contains(Events("transaction"), e => (string)e.Parameters["transactionName"] == "Build Building");

			// once built, its experience levels the player up
			Assert.True(PlayerLoopHost.RunUntil(() => model.MapID.Value > 0, 10));
			// Moves the server's clock on 30 seconds so the building can finish and grant its
			// experience.
			_server.State.AdvanceTime(30);
			Assert.True(PlayerLoopHost.RunUntil(() => Events("levelUp").Any(), 40), "the level-up event");
			// The level-up event reports level 2.
			Assert.Equal(2, Events("levelUp").Single().Parameters["userLevel"]);
		}
	}
}
