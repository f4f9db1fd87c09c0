using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using System.Text.Json.Nodes;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Crystals.Api;
using AllaVex.GameLogic.Crystals.Impl;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using AllaVex.GameServer;
using System.Reflection;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.Utilities;
using UnityEngine;
using AllaVex.Engine.UI.Views.FactoryPanelView;
using AllaVex.Engine.UI.Views.ProduceSlotView;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.MinePanel;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Warehouse;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>Production: factories, mines, agricultural fields, laboratory, warehouse, power plants.</summary>
	[Collection("GameServer")]
	public class ProductionTests : GameTest
	{
		private const int FactoryMapId = 11; // the metal-bars factory (building 97) of the industry map: 2 x 157 -> 1 x 327 in 60 s
		private const int MineMapId = 50; // the iron mine (building 105) of the industry map: 1 x 157 in 40 s, 1 of 2 slots open
		private const int LaboratoryMapId = 51; // the laboratory (building 150) of the town: a red crystal in 300 s
		private static readonly Id<Product> Ore = new Id<Product>(157), Bars = new Id<Product>(327);

		public ProductionTests(GameServerFixture server) : base(server)
		{
		}

		private static IPlayerResources Resources => Get<IPlayerProfile>().PlayerResources;

		private static IFactoryObject Factory() =>
			(IFactoryObject)Get<IGameManager>().GetMap(new Id<IBusinessSector>(3)).MapObjects.Single(o => o.MapID.Value == FactoryMapId);

		private static T MapObject<T>(int sector, int mapId) =>
			(T)Get<IGameManager>().GetMap(new Id<IBusinessSector>(sector)).MapObjects.Single(o => o.MapID.Value == mapId);

		private int ServerCrystals(ECrystallColor color) => GameState.Int((_server.State.Profile["crystals"] as JsonArray)?
			.FirstOrDefault(c => GameState.Int(c?["type"]) == (int)color)?["count"]);

		private int StoredProduct(int id) => GameState.Int(_server.State.Profile["user_products"]?[id.ToString()]);

		private int ServerSlots => (_server.State.FindMapObject(FactoryMapId)["produce_slot"] as JsonArray)?.Count ?? 0;

		/// <summary>Waits for the requests in flight (the stand-in answers at once; the client reads on the next frames).</summary>
		private static void Settle() => PlayerLoopHost.Run(0.5f);

		private static PopupsManager Popups => (PopupsManager)Get<IPopupManager>();

		/// <summary>The player's tap on a building (the mouse, through InputLayerChecker).</summary>
		private static void Tap(int sector, int mapId)
		{
			var view = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(sector)).GetMapObjectById(new Id<IMapObject>(mapId));
			Tap(view);
			Settle();
		}

		/// <summary>A product dragged from a panel and dropped on its receiver (the UI raycast of the drop finds the receiver:
		/// the stand-in's EventSystem raycasts nothing, so the drop is handed to it as that raycast would).</summary>
		private static void Drag(DraggableItem item, DragReceiver receiver)
		{
			var pointer = new PointerEventData(EventSystem.current);
			item.OnPointerDown(pointer);
			item.OnBeginDrag(pointer);
			receiver.PutObject(item);
			item.OnEndDrag(pointer);
			item.OnPointerUp(pointer);
			Settle();
		}

		/// <summary>The player's tap on the confirm button of the premium purchase popup.</summary>
		private static void ConfirmPremiumPurchase()
		{
			var buy = Popups.Get<BuyPopupView>();
			Assert.True(buy.Visible, "the premium purchase popup is shown");
			Click(buy.YesButton);
			Settle();
		}

		/// <summary>The player's tap on the ready product's bubble over the building.</summary>
		private static void TapBubble(int mapId)
		{
			var bubbles = Get<IWorldSpaceCanvas>().ReadyProudctsController.ItemContainer.CurrentItems.Cast<ReadyProductItem>();
			bubbles.First(b => b.MapObjectView.MapId.Value == mapId).OnPointerClick(new PointerEventData(EventSystem.current));
			Settle();
		}

		private static int Bubbles => Get<IWorldSpaceCanvas>().ReadyProudctsController.ItemContainer.CurrentItems.Count;

		[Fact]
		public void TheFactorysPanelOpensASlotStartsProductionsInQueueSkipsOneAndTheBubblesCollectThem()
		{
			Assert.True(Start());
			var hard = Resources.HardCurrency;
			var experience = Get<IPlayerProfile>().CurrentLevelData.CurrentExp;
			Tap(3, FactoryMapId);
			var panel = UIManager.GetPanel<FactoryPanelView>();
			Assert.True(panel.Visible);

			// a second slot for premium coins (slot_hard_cost x the open slots)
			Assert.Equal("5", panel.BuyNewSlotButtonPriceText.text);
			Click(panel.BuyNewSlotButton);
			ConfirmPremiumPurchase();
			Assert.Equal(2, Factory().AvailableSlotsCount);
			Assert.Equal(2, GameState.Int(_server.State.FindMapObject(FactoryMapId)["slots_avaible"]));

			// the bars dragged twice: the second production waits for the first
			Drag(panel.DraggableProductItems[0], panel.FactoryDragReceiver);
			Drag(panel.DraggableProductItems[0], panel.FactoryDragReceiver);
			Assert.Equal(6, Resources.GetProductCount(Ore));
			Assert.Equal(6, StoredProduct(157));
			Assert.Equal(2, ServerSlots);
			Assert.True(PlayerLoopHost.RunUntil(() => UIManager.GetPanel<Assets.Scripts.Engine.UI.Views.Hud.HudView>().transform.Find("_warehouseCounter/ValueLabel")
				.GetComponent<TMPro.TextMeshProUGUI>().text == Resources.ProductsCount.ToString(), 5), "the HUD's warehouse counter once the spent ore has flown");
			var times = Factory().CurrentProduceSlots.Where(s => s.Id != 0).Select(s => s.CurrentProducingTime).OrderBy(t => t).ToList();
			Assert.InRange(times[1] - times[0], 59, 62); // the second waits for the first (whole seconds on the server)

			// the first skipped for premium coins (its slot's skip button; 50 s left: game/skip prices a wait under 60 s at 1)
			// and its bubble collects it into the warehouse
			PassTime(10);
			var first = panel.SlotsContainer.CurrentItems.Cast<ProduceSlotView>().Single(v => v.IsFirstInSlotQueue);
			Click(first.SkipButton);
			ConfirmPremiumPurchase();
			Assert.Equal(hard - 5 - 1, Resources.HardCurrency);
			Assert.Equal(hard - 5 - 1, GameState.Int(_server.State.Profile["premium_coins"]));
			Assert.Equal(1, Bubbles);
			TapBubble(FactoryMapId);
			Assert.Equal(1, Resources.GetProductCount(Bars));
			Assert.Equal(1, StoredProduct(327));
			Assert.Equal(0, Bubbles);
			Assert.Equal(experience + 2, Get<IPlayerProfile>().CurrentLevelData.CurrentExp); // the bars' exp_up, on both sides
			Assert.Equal(experience + 2, GameState.Int(_server.State.Profile["experience"]));

			// the second, moved earlier by the skip, is ready 60 s later for both: its bubble pops over the map (the back key leaves
			// the panel, not the bubble: no exit popup) and collects it
			PassTime(60);
			Assert.Equal(1, Bubbles);
			PressBack();
			Assert.False(panel.Visible);
			Assert.False(Popups.Get<GameExitPopupView>().Visible);
			TapBubble(FactoryMapId);
			Assert.Equal(2, Resources.GetProductCount(Bars));
			Assert.Equal(2, StoredProduct(327));
			Assert.Equal(0, ServerSlots);

			// opened again, its premium coins' bank button: the panel closes for the bank's premium tab (the billing not supported)
			Tap(3, FactoryMapId);
			Assert.True(panel.Visible);
			Click(panel.transform.Find("PremiumBankButton").GetComponent<Button>());
			Assert.False(panel.Visible);
			Assert.True(Popups.Get<PopupView>().Visible);
		}

		[Fact]
		public void AFullWarehouseRefusesTheBubblesProductAndItsPopupOpensTheWarehouseWhichIsUpgraded()
		{
			_server.State.AddProduct(327, 187); // 15 + 187 of 200: full once the production has taken its 2 ore
			Assert.True(Start());
			var soft = Resources.SoftCurrency;
			Tap(3, FactoryMapId);
			var panel = UIManager.GetPanel<FactoryPanelView>();
			Drag(panel.DraggableProductItems[0], panel.FactoryDragReceiver);
			PassTime(60);

			TapBubble(FactoryMapId);
			var popup = Popups.Get<WarehousePopUpView>();
			Assert.True(popup.Visible);
			Assert.Equal(187, StoredProduct(327));
			Assert.Equal(1, Bubbles);

			// its upgrade button opens the warehouse's panel, whose upgrade (for soft coins) the player presses
			Click(popup.transform.Find("_confirmButton").GetComponent<Button>());
			Settle();
			var warehousePanel = UIManager.GetPanel<WarehouseView>();
			Assert.True(warehousePanel.Visible);
			Assert.EndsWith(">200</color>/200", warehousePanel.transform.Find("_warehouseCapthity").GetComponent<TMPro.TextMeshProUGUI>().text);
			Assert.All(warehousePanel.GetComponentsInChildren<Assets.Scripts.Engine.UI.Views.Trade.Items.ProductCountCard>(), card => Assert.NotNull(card.Product)); // each card a product of the player's
			Click(warehousePanel.transform.Find("_upgradePanel/_buttonUpgradeSoft").GetComponent<Button>());
			Settle();
			var warehouse = warehousePanel.Warehouse;
			Assert.NotNull(warehouse);
			Assert.Equal(1, GameState.Int(_server.State.FindMapObject(warehouse.MapID.Value)["building_level"]));
			Assert.Equal(soft - 300, GameState.Int(_server.State.Profile["nano_coins"]));
			Assert.Equal(soft - 300, Resources.SoftCurrency);
			PressBack(); // the panel is left
			Assert.False(warehousePanel.Visible);

			PassTime(61); // the upgrade's max_construction_time
			Assert.Equal(400, Resources.WarehouseCapacity); // game/building.json: the level-1 warehouse's max_capacity
			TapBubble(FactoryMapId);
			Assert.Equal(188, StoredProduct(327));

			// the HUD's warehouse button shows the panel again; its premium coins' bank button closes it for the bank's premium
			// tab (the billing not supported)
			Click(UIManager.GetPanel<Assets.Scripts.Engine.UI.Views.Hud.HudView>().transform.Find("_gameObjectWarehouseSlider").GetComponent<Button>());
			Click(warehousePanel.transform.Find("PremiumBankButton").GetComponent<Button>());
			Assert.False(warehousePanel.Visible);
			Assert.True(Popups.Get<PopupView>().Visible);
		}

		[Fact]
		public void TheMinesPanelOpensASlotStartsItsProductAndTheBubbleCollectsIt()
		{
			Assert.True(Start());
			var hard = Resources.HardCurrency;
			Tap(3, MineMapId);
			var panel = UIManager.GetPanel<MinePanelView>();
			Assert.True(panel.Visible);

			Click(panel.BuyNewSlotButton);
			ConfirmPremiumPurchase();
			Assert.Equal(hard - 5, Resources.HardCurrency); // the mine's slot_hard_cost
			Assert.Equal(hard - 5, GameState.Int(_server.State.Profile["premium_coins"]));
			Assert.Equal(2, GameState.Int(_server.State.FindMapObject(MineMapId)["slots_avaible"]));

			// the slot's start updates every building's bubble: one with nothing to show takes none (nor its sound) to free it
			var freed = 0;
			foreach (var view in UnityEngine.Object.FindObjectsOfType<Assets.Scripts.Engine.BuildingSystem.MapObjects.MapObjectView>()
				         .Where(v => v.AttentionComponent?.AttentionView == null))
			{
				view.AttentionComponent?.SignalOnAttentionViewStateChanged.AddListener(shown => freed += shown ? 0 : 1);
			}
			Drag(panel.DraggableProductItems[0], panel.MineDragReceiver);
			Assert.Single((JsonArray)_server.State.FindMapObject(MineMapId)["produce_slot"]);
			Assert.Equal(0, freed);
			PassTime(40);
			TapBubble(MineMapId);
			Assert.Equal(11, Resources.GetProductCount(Ore));
			Assert.Equal(11, StoredProduct(157));
			Assert.Empty((JsonArray)_server.State.FindMapObject(MineMapId)["produce_slot"]);

			// the premium coins' bank button: the panel closes for the bank's premium tab (the billing not supported)
			Click(panel.transform.Find("PremiumBankButton").GetComponent<Button>());
			Assert.False(panel.Visible);
			Assert.True(Popups.Get<PopupView>().Visible);
		}

		[Fact]
		public void AMineProducesIsBoostedWithACrystalAndShipsItsGoods()
		{
			Assert.True(Start());
			var mine = MapObject<IMineObject>(3, MineMapId);
			var slot = mine.CurrentProduceSlots.First(s => s.IsUnlocked);
			var shipped = 0;
			Get<SignalMineShipSlot>().AddListener((mapId, slotId) => shipped++);

			mine.StartProduceGood(mine.AvaliableProducingGoods[0], slot.SlotId);
			Settle();
			Assert.NotEqual(0, slot.Id);
			Assert.Single((JsonArray)_server.State.FindMapObject(MineMapId)["produce_slot"]);

			mine.BoostProduction(slot.SlotId, ECrystallColor.CRYSTAL_GREEN); // the player's one green crystal: twice the amount
			Settle();
			Assert.Equal(0, Resources.GetCrystalCount(ECrystallColor.CRYSTAL_GREEN));
			Assert.Equal(0, ServerCrystals(ECrystallColor.CRYSTAL_GREEN));
			Assert.Equal(2, slot.ItemDataIsProducing.Amount);

			PassTime(40);
			Assert.Equal(1, shipped);
			Assert.True(slot.IsFinishedProduce);
			mine.ShipProduct(slot.Id, null);
			Settle();
			Assert.Equal(12, Resources.GetProductCount(Ore));
			Assert.Equal(12, StoredProduct(157));
			Assert.Empty((JsonArray)_server.State.FindMapObject(MineMapId)["produce_slot"]);
		}

		[Fact]
		public void TheLaboratoryResearchesACrystalAndItIsCollected()
		{
			Assert.True(Start());
			var laboratory = MapObject<ILaboratory>(1, LaboratoryMapId);
			Assert.Equal(ELaboratoryStatus.ReadyToStart, laboratory.Status);
			IUserCrystalsResearchResultData research = null;
			var collected = false;
			Get<SignalOnCrystalCollect>().AddOnce(() => collected = true);

			laboratory.StartCrystalResearch(result => research = result);
			Settle();
			Assert.InRange(research.laboratory.CurrentProducingTime, 299, 300); // the rules' generation_time

			PassTime(300);
			laboratory.CollectCrystalsInLab(result => { });

			Assert.True(PlayerLoopHost.RunUntil(() => collected, 10)); // the requests of the timers that the 300 s set off go first
			Assert.Equal(1, Resources.GetCrystalCount(ECrystallColor.CRYSTAL_RED)); // chance_red 1
			Assert.Equal(1, ServerCrystals(ECrystallColor.CRYSTAL_RED));
			Assert.Equal(ELaboratoryStatus.ReadyToStart, laboratory.Status);
		}
	}
}
