/*
 * Drives the game client through the order features against a game server fixture, checking
 * results both in the client's models or views and in the server's stored JSON. Each test begins
 * with Start, then acts through taps, clicks, drops or direct service calls. It waits with
 * PlayerLoopHost.RunUntil for a signal or a condition. Signal listeners are added before the
 * action that raises them, so an answer that arrives in the same loop run is not missed. The
 * stored-state helpers walk the server's documents by string keys, so those keys must match the
 * server's JSON layout.
 */
using System.Reflection;
using System.Text.Json.Nodes;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameServer;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI.Extensions.BuildingsShopPanel;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel;
using AllaVex.GameLogic.FoodSupply;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>Orders: the sectors' order desks, the city order desk's trucks, the food supply stations.</summary>
	[Collection("GameServer")]
	public class OrdersTests : GameTest
	{
		/// <summary>
		/// Industry is the sector whose order desk is tested; StationMapId and HouseMapId are map
		/// objects of sector 1 that the food supply tests find already placed, with the station
		/// covering the house.
		/// </summary>
		private const int Industry = 3, StationMapId = 30, HouseMapId = 3;
		/// <summary>
		/// The counts the tests expect before any action (Ore 10, Coal 5) come from the server's
		/// starting state, not from these ids.
		/// </summary>
		private static readonly Id<Product> Ore = new Id<Product>(157), Coal = new Id<Product>(145), Bars = new Id<Product>(327);

		public OrdersTests(GameServerFixture server) : base(server)
		{
			DailyBonusTakenToday(); // its panel would hold the map's input and the desks (shown over the HUD alone)
		}

		private static bool Start()
		{
			// A failed base start is passed on, so the caller's Assert.True fails at once.
			if (!GameTest.Start()) return false;
			// the start's reloads (the sectors' update after the city map loads the order desks again) answered
			PlayerLoopHost.RunUntil(() => false, 0.5f);
			return true;
		}

		private static IPlayerResources Resources => Get<IPlayerProfile>().PlayerResources;
		/// <summary>
		/// Cast to the concrete manager because the tests reach a popup's view through its generic
		/// Get.
		/// </summary>
		private static PopupsManager Popups => (PopupsManager)Get<IPopupManager>();
		/// <summary>
		/// Resolved on each read, so after a restart it returns the desk registered now for the
		/// industry sector.
		/// </summary>
		private static IOrderDesk Desk => Get<IOrderDesks>().GetOrderDesk(new Id<IBusinessSector>(Industry));
		/// <summary>
		/// StoredSlot and StoredTruck key by the number's string, so slots are given by server
		/// position (from 1) and trucks by id.
		/// </summary>
		private JsonNode Stored(string doc) => _server.State.Player(doc);
		private JsonNode StoredSlot(int position) => Stored("order-desks")["sectors"]![Industry.ToString()]!["orders"]![position.ToString()];
		private JsonNode StoredTruck(int id) => Stored("city-order-desk")["orders"]![id.ToString()];
		/// <summary>
		/// The ! operators only silence nullability warnings; a missing document or section ends in
		/// a NullReferenceException at the next index.
		/// </summary>
		private int StoredProduct(Id<Product> product) => GameState.Int(_server.State.Profile["user_products"]![product.Value.ToString()]);
		private int StoredInt(string field) => GameState.Int(_server.State.Profile[field]);

		// ------------------------------------------------------------ order desk

		/// <summary>The heavy industry's order desk, shown by the tap on its building's bubble (an order can be completed); its order boxes.</summary>
		private static List<OrderBoxStand> OpenDesk()
		{
			var map = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(Industry));
			// The desk is found by its type in the sector's city model, then its view by that map
			// id.
			var desk = map.GetMapObjectById(map.CityMapModel.FindMapObject(MapObjectintTypes.OrderDesk).MapID);
			// The bubble is awaited for up to 2 s before the tap, since a tap on an inactive
			// button would open nothing.
			Assert.True(PlayerLoopHost.RunUntil(() => desk.GetAttentionButton()?.IsActive() == true, 2), "the desk's bubble is shown");
			Click(desk.GetAttentionButton());
			var panel = UIManager.GetPanel<OrderDeskPanelView>();
			Assert.True(panel.Visible, "the order desk is shown");
			return Boxes;
		}

		/// <summary>
		/// Only boxes with a slot under a child named Container count, ordered by ServerPosition,
		/// so index 0 is position 1 and Boxes[2] is the slot StoredSlot(3) reads.
		/// </summary>
		private static List<OrderBoxStand> Boxes => UIManager.GetPanel<OrderDeskPanelView>().GetComponentsInChildren<OrderBoxStand>()
			.Where(b => b.OrderSlot != null && b.transform.parent.name == "Container").OrderBy(b => b.OrderSlot.ServerPosition).ToList();

		[Fact]
		public void AnOrderIsChosenOnTheDeskAndCompletedWithItsProductsOneLackingThemIsRefused()
		{
			Assert.True(Start());
			var boxes = OpenDesk();
			// Reward texts in position order; the first (40) is the order completed below.
			Assert.Equal(new[] { "40", "30", "60" }, boxes.Select(b => b.RewardCoins.text));
			var info = UIManager.GetPanel<OrderDeskPanelView>().OrderInfoPopup;
			IOrderSlot sent = null;
			// Added before any click; it stays null while a lacking order is refused.
			Get<SignalOnSectorsOrderSended>().AddListener((s, sector) => sent = s);

			// 1 x 327: the player has none; the popup of the lacking products, nothing sent
			Click(Boxes[2].GetComponent<Button>());
			Click(info.SendOrderButton);
			var lacking = Popups.Get<NotEnoughtResourcesPanel>();
			Assert.True(PlayerLoopHost.RunUntil(() => lacking.Visible, 5), "the lacking products are shown");
			Click(lacking.transform.Find("CloseButton").GetComponent<Button>());
			// A further second lets a wrongly sent request come back before the checks that
			// nothing changed.
			PlayerLoopHost.Advance(1);
			Assert.Null(sent);
			// The slot at position 3 still holds its one product and the coins stay at 1000.
			Assert.Single(StoredSlot(3)!["products"]!.AsArray());
			Assert.Equal(1000, StoredInt("nano_coins"));

			// 3 x 157 of 10
			Click(Boxes[0].GetComponent<Button>());
			Click(info.SendOrderButton);
			Assert.True(PlayerLoopHost.RunUntil(() => sent != null, 10));

			// Three Ore leave 10 at 7, the reward of 40 takes 1000 to 1040 and experience reaches
			// 6, each checked in the client and on the server.
			Assert.Equal(7, Resources.GetProductCount(Ore));
			Assert.Equal(1040, Resources.SoftCurrency);
			Assert.Equal(6, Get<IPlayerProfile>().CurrentLevelData.CurrentExp);
			Assert.Equal(7, StoredProduct(Ore));
			Assert.Equal(1040, StoredInt("nano_coins"));
			Assert.Equal(6, StoredInt("experience"));
			// the slot waits for its next order, on the server and in the game
			Assert.Empty(StoredSlot(1)!["products"]!.AsArray());
			// A time_next_order later than the server clock means the emptied slot waits rather
			// than taking a new order at once.
			Assert.True(GameState.Long(StoredSlot(1)!["time_next_order"]) > _server.State.Now);
			Assert.True(Desk.OrderSlotsDictionary[1].IsWaitingNewOrder);
			Click(UIManager.GetPanel<OrderDeskPanelView>().transform.Find("CloseButton").GetComponent<Button>()); // the desk is left
			Assert.False(UIManager.GetPanel<OrderDeskPanelView>().Visible);
		}

		[Fact]
		public void AnOrderIsRejectedAndTheWaitingForTheNextOneSkipped()
		{
			Assert.True(Start());
			Id<IBusinessSector> rejectedIn = null;
			// The sector is recorded so the assertion can check that the rejection came from the
			// industry desk.
			Get<SignalOnOrderRejected>().AddListener((s, sector) => rejectedIn = sector);

			// Slot 2's order is rejected by its OrderID; the Coal counts below show nothing was
			// handed in.
			Desk.RejectOrder(Desk.OrderSlotsDictionary[2].OrderID);
			Assert.True(PlayerLoopHost.RunUntil(() => rejectedIn != null, 10));

			Assert.Equal(Industry, rejectedIn.Value);
			Assert.Equal(5, Resources.GetProductCount(Coal)); // nothing handed in
			Assert.Equal(5, StoredProduct(Coal));
			Assert.Empty(StoredSlot(2)!["products"]!.AsArray());
			var waiting = Desk.OrderSlotsDictionary[2];
			Assert.True(waiting.IsWaitingNewOrder);

			Id<IOrderSlot> ready = null;
			Get<SignalOnOrderReady>().AddListener(id => ready = id);
			// The skip is paid in premium coins: 50 drop to 45 for a skip_price of 5.
			Desk.SkipOrderWaiting(waiting.OrderID);
			Assert.True(PlayerLoopHost.RunUntil(() => ready != null, 10));

			Assert.Equal(waiting.OrderID, ready);
			Assert.Equal(45, Resources.HardCurrency); // skip_price 5
			Assert.Equal(45, StoredInt("premium_coins"));
			var next = Desk.OrderSlotsDictionary[2]; // the sector's next order (_orders[0])
			Assert.False(next.IsWaitingNewOrder);
			Assert.Equal(Coal.Value, next.ProductOrderItems.Single().ProductID);
			// The slot keeps its OrderID across the wait, so the ready signal's id, the waiting
			// slot's id and the new order's id agree.
			Assert.Equal(waiting.OrderID, next.OrderID);
		}

		[Fact]
		public void AWaitingSlotCannotBeSkippedWithoutEnoughPremiumCoinsAndGetsItsOrderWhenTheTimeIsOver()
		{
			// Set in the server's profile before Start, so the client loads 3 premium coins, fewer
			// than the skip price of 5.
			_server.State.Profile["premium_coins"] = 3;
			Assert.True(Start());
			var rejected = false;
			Get<SignalOnOrderRejected>().AddListener((s, sector) => rejected = true);
			Desk.RejectOrder(Desk.OrderSlotsDictionary[1].OrderID);
			Assert.True(PlayerLoopHost.RunUntil(() => rejected, 10));
			var waiting = Desk.OrderSlotsDictionary[1];
			var skipped = false;
			Get<SignalOnSkipOrderWaiting>().AddListener(_ => skipped = true);

			Desk.SkipOrderWaiting(waiting.OrderID); // 3 < skip_price 5
			// A second of loop time lets any answer to the skip arrive before the checks.
			PlayerLoopHost.Advance(1);

			// No skip signal and 3 coins on both sides show the skip was refused and nothing
			// charged.
			Assert.False(skipped);
			Assert.Equal(3, Resources.HardCurrency);
			Assert.Equal(3, StoredInt("premium_coins"));
			Assert.True(Desk.OrderSlotsDictionary[1].IsWaitingNewOrder);

			Id<IOrderSlot> ready = null;
			Get<SignalOnOrderReady>().AddListener(id => ready = id);
			// 601 s carry the clock past the slot's wait, so the slot gets its order without a
			// skip.
			PassTime(601);
			Assert.True(PlayerLoopHost.RunUntil(() => ready != null, 10));
			Assert.False(Desk.OrderSlotsDictionary[1].IsWaitingNewOrder);
			Assert.Single(StoredSlot(1)!["products"]!.AsArray());
		}

		// ------------------------------------------------------------ city order desk: trucks

		private static IOrderTruck Truck(int id) => Get<ICityOrderDesk>().OrderTrucks[id];

		/// <summary>The city order desk's tap: its panel.</summary>
		private static CityOrderDeskPanelView OpenCityDesk()
		{
			// Sector 1's map object 61 is tapped as the city order desk; its panel must be visible
			// right after the tap.
			Tap(Get<IGameManager>().GetMapView(new Id<IBusinessSector>(1)).GetMapObjectById(new Id<IMapObject>(61)));
			var panel = UIManager.GetPanel<CityOrderDeskPanelView>();
			Assert.True(panel.Visible, "the city order desk is shown");
			return panel;
		}

		/// <summary>
		/// The child name may be a path such as _unlockCarElements/BuyCarButton.
		/// </summary>
		private static void Press(Component part, string button) => Click(part.transform.Find(button).GetComponent<Button>());

		/// <summary>Each slot's button (its info), the info's load button: the last one loaded sends the truck.</summary>
		private static void LoadAndSend(CityOrderDeskPanelView panel, IOrderTruck truck)
		{
			IOrderTruck sent = null;
			// A new listener on each call; it records the truck for the reference check at the
			// end.
			Get<SignalOnCityOrderSended>().AddListener(t => sent = t);
			var confirmed = 0; // IsLoaded is set before the server's answer; the next slot waits for it (else both answers send)
			Get<SignalOnOrderTruckSlotLoaded>().AddListener(() => confirmed++);
			for (var i = 0; i < truck.TruckSlots.Count; i++)
			{
				// TrackViews is indexed from 0 and truck positions start at 1, so truck 1 uses
				// TrackViews[0].
				Press(panel.TrackViews[truck.Position - 1].TruckSlotViews[i], "_slotButton");
				Click(panel.InfoPanel.LoadProductButton.GetComponent<Button>());
				var slot = truck.TruckSlots[i];
				// Waiting for confirmed to reach i + 1, not only IsLoaded, keeps one slot's
				// request answered before the next is clicked; the last slot's answer is the one
				// that sends the truck.
				Assert.True(PlayerLoopHost.RunUntil(() => slot.IsLoaded && confirmed == i + 1, 10));
			}
			Assert.True(PlayerLoopHost.RunUntil(() => sent != null, 10));
			Assert.Same(truck, sent);
		}

		/// <summary>The player's tap on the confirm button of the premium purchase popup.</summary>
		private static void ConfirmPremiumPurchase()
		{
			var buy = Popups.Get<BuyPopupView>();
			// Up to 5 s, since the popup may open only once a request's answer is in.
			Assert.True(PlayerLoopHost.RunUntil(() => buy.Visible, 5), "the premium purchase popup is shown");
			Click(buy.YesButton);
		}

		[Fact]
		public void ATrucksSlotsAreLoadedItIsSentItsTripSkippedAndItsAwardTaken()
		{
			Assert.True(Start());
			var panel = OpenCityDesk();
			var truck = Truck(1);
			Assert.Equal(TruckStatus.Standby, truck.CurrentStatus);

			LoadAndSend(panel, truck);

			Assert.Equal(TruckStatus.InTrip, truck.CurrentStatus);
			// Loading takes 2 Ore (10 to 8) and 1 Coal (5 to 4); after the send the soft coins
			// stand at 1015 instead of 1000.
			Assert.Equal((8, 4, 1015), (Resources.GetProductCount(Ore), Resources.GetProductCount(Coal), Resources.SoftCurrency));
			Assert.Equal((8, 4, 1015), (StoredProduct(Ore), StoredProduct(Coal), StoredInt("nano_coins")));
			// A stored status of 1 goes with InTrip, 2 with ReturnedWithReward and 0 with a truck
			// waiting at the desk, as this test pairs them.
			Assert.Equal(1, GameState.Int(StoredTruck(1)!["status"]));

			// the skip button, the purchase confirmed (600 s: 5, game/skip)
			Press(panel.TrackViews[0], "_skipTripTimeButton");
			ConfirmPremiumPurchase();
			// Both sides must agree; if the wait times out, the message reports the client's
			// status and the stored one.
			Assert.True(PlayerLoopHost.RunUntil(() => GameState.Int(StoredTruck(1)!["status"]) == 2 && Truck(1).CurrentStatus == TruckStatus.ReturnedWithReward, 10),
				"the truck is back: " + Truck(1).CurrentStatus + ", stored " + GameState.Int(StoredTruck(1)!["status"]));
			// The skip costs 5 premium coins: 50 become 45.
			Assert.Equal(45, Resources.HardCurrency);
			Assert.Equal(45, StoredInt("premium_coins"));

			// the truck's arrival (the desk still shown): the award's slot button takes it
			var taken = false;
			Get<SignalOnCityOrderAwardTaken>().AddListener(() => taken = true);
			// Half a second of loop lets the arrival reach the views, so an award slot view exists
			// to press.
			PlayerLoopHost.Advance(0.5f);
			Press(panel.TrackViews[0].TruckSlotViews.First(v => v.IsAward), "_slotButton");
			Assert.True(PlayerLoopHost.RunUntil(() => taken, 10));
			// The award adds 2 Bars on both sides.
			Assert.Equal(2, Resources.GetProductCount(Bars));
			Assert.Equal(2, StoredProduct(Bars));
			Assert.Equal(0, GameState.Int(StoredTruck(1)!["status"])); // the truck's next order waits at the desk
		}

		[Fact]
		public void ALockedCarIsUnlockedForPremiumCoins()
		{
			Assert.True(Start());
			var panel = OpenCityDesk();
			// Truck 2 starts Locked; TrackViews[1] is its view.
			Assert.Equal(TruckStatus.Locked, Truck(2).CurrentStatus);

			// its buy button: the purchase cancelled, then confirmed
			Press(panel.TrackViews[1], "_unlockCarElements/BuyCarButton");
			Assert.True(PlayerLoopHost.RunUntil(() => Popups.Get<BuyPopupView>().Visible, 5));
			Press(Popups.Get<BuyPopupView>(), "CancelButton");
			// A second of loop time lets any request from the cancel come back; the car must still
			// be locked.
			PlayerLoopHost.Advance(1);
			Assert.Equal(TruckStatus.Locked, Truck(2).CurrentStatus);
			Press(panel.TrackViews[1], "_unlockCarElements/BuyCarButton");
			ConfirmPremiumPurchase();
			// The server's stored status 0 is awaited first; the unlock then costs 10 premium
			// coins, 50 to 40.
			Assert.True(PlayerLoopHost.RunUntil(() => GameState.Int(StoredTruck(2)!["status"]) == 0, 10));

			Assert.Equal(TruckStatus.Standby, Truck(2).CurrentStatus);
			Assert.Equal(40, Resources.HardCurrency);
			Assert.Equal(40, StoredInt("premium_coins"));
		}

		// ------------------------------------------------------------ food supply

		private static ISupplyFoodMapBuilding Station =>
			(ISupplyFoodMapBuilding)Get<IGameManager>().GetMap(new Id<IBusinessSector>(1)).GetMapObjectById(new Id<IMapObject>(StationMapId));

		/// <summary>
		/// Like Station, read again on each use from sector 1's current map; the cast throws if
		/// HouseMapId's object is not a dwelling house.
		/// </summary>
		private static IDwellingHouseMapObject House =>
			(IDwellingHouseMapObject)Get<IGameManager>().GetMap(new Id<IBusinessSector>(1)).GetMapObjectById(new Id<IMapObject>(HouseMapId));

		/// <summary>The station's tap: its panel.</summary>
		private static FoodSupplyPanelView TapStation()
		{
			// The station's view in sector 1 is tapped; its panel must be visible at once.
			Tap(Get<IGameManager>().GetMapView(new Id<IBusinessSector>(1)).GetMapObjectById(new Id<IMapObject>(StationMapId)));
			var panel = UIManager.GetPanel<FoodSupplyPanelView>();
			Assert.True(panel.Visible, "the station's panel is shown");
			return panel;
		}

		/// <summary>A slot's product item dropped on the station (the panel's drag receiver); true once the server's answer is in.</summary>
		private static bool Push(FoodSupplyPanelView panel, int slot)
		{
			var pushed = false;
			// AddOnce takes one push signal, so each call of Push needs its own listener.
			Get<SignalOnSupplyProductPushed>().AddOnce(_ => pushed = true);
			// The slot's item is handed straight to the drag receiver, as a finished drop onto it
			// would be.
			panel.transform.Find("_dragReceiver").GetComponent<DragReceiver>().PutObject(panel.SupplyFoodItems[slot]);
			// Returns the wait's result instead of asserting, so the caller's Assert.True reports
			// a timeout.
			return PlayerLoopHost.RunUntil(() => pushed, 10);
		}

		[Fact]
		public void AFoodSupplyStationBoughtInTheShopIsBuiltAndHasItsSlotsAndHouses()
		{
			Assert.True(Start());
			// the HUD's town build button (the shop, on its residential tab), the station's buy button, a drag to its place
			// beside the house and the road, the confirm panel's build button
			Click(UIManager.GetPanel<HudView>().ButtonCity);
			BuildingItem item = null;
			// Shop items fill in after the click, so the wait both finds the item of object type
			// 139 and checks it is offered.
			Assert.True(PlayerLoopHost.RunUntil(() => (item = UIManager.GetPanel<BuildingsShopPanelView>().BuildingsContainer.CurrentItems.Cast<BuildingItem>()
				.FirstOrDefault(i => i.CurrentMapObject.ObjectTypeID.Value == 139)) != null, 10), "the station is offered");
			Click(item.GetBuyButtonGameObject().GetComponent<Button>());
			// A tenth of a second lets the buy make the station the selected object before its
			// view is read.
			PlayerLoopHost.Advance(0.1f);
			var selected = Get<IGameManager>().CurrentSelectedObjectView;
			var from = ScreenPoint(selected);
			// A local point of the selected view's parent is turned into screen space; the swipe
			// goes through the midpoint to it.
			var to = Camera.main.WorldToScreenPoint(selected.transform.parent.TransformPoint(new Vector3(17, 0, 11)));
			Swipe(from, (from + to) / 2, to, to);
			var confirm = UIManager.GetPanel<ConstractConfirmPanelView>();
			Assert.True(PlayerLoopHost.RunUntil(() => confirm.BuildButton.enabled, 10));
			Click(confirm.BuildButton);
			JsonNode built = null;
			ISupplyFoodMapBuilding station = null; // the server stores it before its answer gives the client the new map id
			// The new building is the stored entry of type 139 whose map id is not StationMapId;
			// && runs the client lookup only once that entry is found, and the wait holds until
			// the client also has the object.
			Assert.True(PlayerLoopHost.RunUntil(() => (built = _server.State.Map(1)["map_buildings"]!.AsArray()
				.FirstOrDefault(b => GameState.Int(b!["building_id"]) == 139 && GameState.Int(b["building_map_id"]) != StationMapId)) != null
				&& (station = (ISupplyFoodMapBuilding)Get<IGameManager>().GetMap(new Id<IBusinessSector>(1)).GetMapObjectById(new Id<IMapObject>(GameState.Int(built["building_map_id"])))) != null, 10));

			// the game started again while it is being built
			PlayerLoopHost.Reset();
			Assert.True(Start());
			// The earlier reference belongs to the previous run, so the station is looked up again
			// by its map id.
			station = (ISupplyFoodMapBuilding)Get<IGameManager>().GetMap(new Id<IBusinessSector>(1)).GetMapObjectById(station.MapID);
			Assert.False(station.IsConstructed);
			PassTime(31); // its construction ends
			Assert.True(PlayerLoopHost.RunUntil(() => station.FoodSupplyInfo != null, 10), "the station has its supply");
			// Two slots in order: 2 Ore, then 1 Coal.
			Assert.Equal(new[] { (157, 2), (145, 1) }, station.FoodSupplyInfo.SupplyFoodSlotItems.Select(s => (s.ProductID.Value, s.ProductsCount)));
			Assert.Equal(HouseMapId, station.CoveredBuildings.Single().BuildingId.Value);
			Assert.NotNull(Stored("food-supply")["supply_infos"]![built["building_map_id"]!.ToString()]);

			// a tap on it: its panel lays its area to the bottom left (away from the house); its area's top left toggle: over the
			// house again, on both sides
			Tap(Get<IGameManager>().GetMapView(new Id<IBusinessSector>(1)).GetMapObjectById(station.MapID));
			var layout = UIManager.GetPanel<FoodSupplyPanelView>().SupplyFoodAoeLayoutPanelView;
			Assert.True(layout.GetToggleFor(AllaVex.GameLogic.BuildingSystem.MapObjects.AoeLayout.BottomLeft).isOn);
			// With BottomLeft on, the area misses the house, so the cover list empties on both
			// sides.
			Assert.True(PlayerLoopHost.RunUntil(() => station.CoveredBuildings.Count == 0, 10));
			Assert.Empty(_server.State.FindMapObject(station.MapID.Value)["cover_buildings"]!.AsArray());
			var topLeft = layout.GetToggleFor(AllaVex.GameLogic.BuildingSystem.MapObjects.AoeLayout.TopLeft);
			Assert.True(topLeft.IsActive() && topLeft.IsInteractable());
			// Setting isOn raises the toggle's change as a tap would, turning the area back over
			// the house.
			topLeft.isOn = true;
			Assert.True(PlayerLoopHost.RunUntil(() => station.CoveredBuildings.Count == 1, 10));
			Assert.Equal(HouseMapId, station.CoveredBuildings.Single().BuildingId.Value);
			Assert.Equal(HouseMapId, GameState.Int(_server.State.FindMapObject(station.MapID.Value)["cover_buildings"]![0]!["building_map_id"]));
		}

		[Fact]
		public void ProductsArePushedIntoAFoodSupplyStationAndTheHousesItCoversAreSupplied()
		{
			Assert.True(Start());
			// The placed station starts Standby with two slots and covers the house.
			var info = Station.FoodSupplyInfo;
			Assert.Equal(SupplyFoodInfoStatus.Standby, info.Status);
			Assert.Equal(2, info.SupplyFoodSlotItems.Count);
			Assert.Equal(HouseMapId, Station.CoveredBuildings.Single().BuildingId.Value);

			// The panel is opened by a tap and slot 0 pushed; its 2 Ore leave 10 at 8.
			Assert.True(Push(TapStation(), 0));

			info = Station.FoodSupplyInfo; // the server's answer
			Assert.Equal(SupplyFoodInfoStatus.SupplyLaunched, info.Status);
			Assert.True(info.SupplyFoodSlotItems[0].IsLoaded);
			Assert.False(info.SupplyFoodSlotItems[1].IsLoaded);
			Assert.Equal(8, Resources.GetProductCount(Ore));
			Assert.Equal(8, StoredProduct(Ore));
			var stored = Stored("food-supply")["supply_infos"]![StationMapId.ToString()]!;
			Assert.Equal(1, GameState.Int(stored["status"]));
			Assert.Equal(GameState.Long(stored["time_off"]), info.TimeOff);
			// The range leaves up to 5 s for the time between the push and this check.
			Assert.InRange(info.TimeOff - _server.State.Now, 295, 300); // max_timer 600 / 2 slots

			// the covered house is supplied until the supply ends
			var booster = House.Boosters.Single();
			// The booster names the station and ends with the supply; the server's food_building
			// entry holds the same end.
			Assert.Equal(StationMapId, booster.FoodSupplyBuildingId.Value);
			Assert.Equal(info.TimeOff, booster.EndTime);
			Assert.Contains(House.FoodSupplyBuildings, id => id.Value == StationMapId);
			Assert.Equal(info.TimeOff, GameState.Long(_server.State.FindMapObject(HouseMapId)["food_building"]![0]!["end"]));
		}

		[Fact]
		public void AFoodSupplyIsReadyWhenItsTimeIsOverAndItsRewardIsClaimed()
		{
			Assert.True(Start());
			var panel = TapStation();
			Assert.True(Push(panel, 0));
			Assert.True(Push(panel, 1));
			// Both slots loaded give the full 600 s, twice the one-slot time.
			Assert.InRange(Station.FoodSupplyInfo.TimeOff - _server.State.Now, 595, 600);
			var ready = false;
			// Added before time passes, since the ready signal fires during PassTime and the claim
			// follows it.
			Get<SignalOnSupplyReadyForReward>().AddListener(() => ready = true);
			ISupplyFoodMapBuilding claimed = null;
			Get<SignalOnSupplyRewardClaimed>().AddListener(b => claimed = b);

			// its time over, the station's view claims the reward (the panel's claim button stays hidden: its Init hides it)
			PassTime(601);
			// ready is already set when PassTime returns, so it needs no wait.
			Assert.True(ready);
			Assert.True(PlayerLoopHost.RunUntil(() => claimed != null, 10));

			// The claim hands back the same station object that the map holds.
			Assert.Same(Station, claimed);
			Assert.Equal(SupplyFoodInfoStatus.Standby, Station.FoodSupplyInfo.Status);
			Assert.All(Station.FoodSupplyInfo.SupplyFoodSlotItems, s => Assert.False(s.IsLoaded));
			// the reward: the covered house's bank, its supply over
			Assert.Equal(30, House.Bank);
			Assert.Empty(House.Boosters);
			var house = _server.State.FindMapObject(HouseMapId);
			Assert.Equal(30, GameState.Int(house["bank"]));
			Assert.Empty(house["food_building"]!.AsArray());
			// A stored status of 0 goes with Standby and 1 with SupplyLaunched, as this test and
			// the one above pair them.
			Assert.Equal(0, GameState.Int(Stored("food-supply")["supply_infos"]![StationMapId.ToString()]!["status"]));
		}

		[Fact]
		public void ASecondPushWhileTheFirstWaitsForTheServerIsDropped()
		{
			Assert.True(Start());
			var slots = Station.FoodSupplyInfo.SupplyFoodSlotItems;
			var service = Get<IFoodSupplyService>();
			var pushed = 0;
			Get<SignalOnSupplyProductPushed>().AddListener(_ => pushed++);

			// Two pushes with no frame between, so the second is made while the first still waits
			// for its answer.
			service.PushProduct(slots[0].SlotID, Station.MapID);
			service.PushProduct(slots[1].SlotID, Station.MapID);
			Assert.True(PlayerLoopHost.RunUntil(() => pushed == 1, 10));
			// A further second would let a second answer arrive if one had been sent.
			PlayerLoopHost.Advance(1);

			Assert.Equal(1, pushed);
			var stored = Stored("food-supply")["supply_infos"]![StationMapId.ToString()]!["products"]!.AsArray();
			// Only slot 0 is stored as loaded, and the player's Coal stays at 5.
			Assert.True(stored[0]!["status"]!.GetValue<bool>());
			Assert.False(stored[1]!["status"]!.GetValue<bool>());
			Assert.Equal(5, StoredProduct(Coal));
		}
	}
}
