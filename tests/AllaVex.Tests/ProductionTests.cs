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
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>Production: factories, mines, agricultural fields, laboratory, warehouse, power plants (issue 7).</summary>
	[Collection("GameServer")]
	public class ProductionTests : GameTest
	{
		private const int FactoryMapId = 11; // the metal-bars factory (building 97) of the industry map: 2 x 157 -> 1 x 327 in 60 s
		private const int MineMapId = 50; // the iron mine (building 96) of the industry map: 1 x 157 in 40 s, 1 of 2 slots open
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

		/// <summary>That many seconds pass for the server and for the game's timers (RealTimeTimer reads the wall clock
		/// through TimeOptimizator, whose start moves back), then frames run.</summary>
		private void PassTime(int seconds)
		{
			_server.State.AdvanceTime(seconds);
			var start = typeof(TimeOptimizator).GetField("_startTime", BindingFlags.NonPublic | BindingFlags.Static)!;
			start.SetValue(null, ((DateTime)start.GetValue(null)!).AddSeconds(-seconds));
			Settle();
		}

		/// <summary>Waits for the requests in flight (the stand-in answers at once; the client reads on the next frames).</summary>
		private static void Settle() => PlayerLoopHost.Run(0.5f);

		[Fact]
		public void AFactoryProducesFromItsIngredientsAndTheReadyProductIsCollectedIntoTheWarehouse()
		{
			Assert.True(Start());
			var factory = Factory();
			var slot = factory.CurrentProduceSlots.First(s => s.IsUnlocked);
			var ready = 0;
			Get<ProductReadySignal>().AddListener((s, id) => ready++);

			factory.StartProduceGood(factory.AvaliableProducingGoods[0], slot.SlotId);
			Settle();

			Assert.Equal(8, Resources.GetProductCount(Ore));
			Assert.Equal(8, StoredProduct(157));
			Assert.Equal(1, ServerSlots);
			Assert.NotEqual(0, slot.Id);
			Assert.False(slot.IsFinishedProduce);

			PassTime(60);
			Assert.Equal(1, ready);
			Assert.True(slot.IsFinishedProduce);

			factory.ShipProduct(slot.Id, null);
			Settle();
			Assert.Equal(1, Resources.GetProductCount(Bars));
			Assert.Equal(1, StoredProduct(327));
			Assert.Equal(0, ServerSlots);
			Assert.Null(slot.ItemDataIsProducing);
		}

		[Fact]
		public void AFactorysProductionIsSkippedForPremiumCoins()
		{
			Assert.True(Start());
			var factory = Factory();
			var slot = factory.CurrentProduceSlots.First(s => s.IsUnlocked);
			factory.StartProduceGood(factory.AvaliableProducingGoods[0], slot.SlotId);
			Settle();
			PassTime(10); // 50 s left: game/skip prices a wait under 60 s at 1 premium coin
			var hard = Resources.HardCurrency;

			factory.SkipSlot(slot.SlotId, null);
			Settle();

			Assert.True(slot.IsFinishedProduce);
			Assert.Equal(hard - 1, Resources.HardCurrency);
			Assert.Equal(hard - 1, GameState.Int(_server.State.Profile["premium_coins"]));
			factory.ShipProduct(slot.Id, null);
			Settle();
			Assert.Equal(1, StoredProduct(327));
		}

		[Fact]
		public void TheWarehouseIsUpgradedAndHoldsMore()
		{
			Assert.True(Start());
			var warehouse = (IWarehouseMapObject)Get<IGameManager>().GetMap(new Id<IBusinessSector>(1)).MapObjects
				.Single(o => o.MapObjectType == MapObjectintTypes.Warehouse);
			Assert.Equal(200, Resources.WarehouseCapacity); // game/building.json: the level-0 warehouse's max_capacity
			var soft = Resources.SoftCurrency;

			warehouse.UpgradeObject();
			Settle();
			Assert.Equal(1, GameState.Int(_server.State.FindMapObject(warehouse.MapID.Value)["building_level"]));
			Assert.Equal(soft - 300, GameState.Int(_server.State.Profile["nano_coins"]));
			Assert.Equal(soft - 300, Resources.SoftCurrency);
			Assert.Equal(200, Resources.WarehouseCapacity);

			PassTime(61); // the upgrade's max_construction_time
			Assert.True(warehouse.IsConstructed);
			Assert.Equal(400, Resources.WarehouseCapacity);
		}

		[Fact]
		public void TheWarehousesCapacityLimitsWhatCanBeCollected()
		{
			Assert.True(Start());
			Assert.Equal(15, Resources.ProductsCount); // 10 x 157 and 5 x 145 of 200
			Assert.True(Resources.IsCanPlaceToWarehouse(185));
			Assert.False(Resources.IsCanPlaceToWarehouse(186));

			Resources.AddProduct(Bars, 185);
			Assert.True(Resources.IsWarehouseFull);
			Assert.False(Resources.IsCanPlaceToWarehouse(1));
		}

		[Fact]
		public void AFactoryDoesNotStartWithoutEnoughIngredientsNorInABusySlot()
		{
			Assert.True(Start());
			var factory = Factory();
			var slot = factory.CurrentProduceSlots.First(s => s.IsUnlocked);
			Resources.RemoveProduct(Ore, 9); // 1 left, the bars need 2

			factory.StartProduceGood(factory.AvaliableProducingGoods[0], slot.SlotId);
			Settle();
			Assert.Null(slot.ItemDataIsProducing);
			Assert.Equal(0, ServerSlots);
			Assert.Equal(10, StoredProduct(157));

			Resources.AddProduct(Ore, 9);
			factory.StartProduceGood(factory.AvaliableProducingGoods[0], slot.SlotId);
			factory.StartProduceGood(factory.AvaliableProducingGoods[0], slot.SlotId); // the only slot is busy now
			Settle();
			Assert.Equal(1, ServerSlots);
			Assert.Equal(8, Resources.GetProductCount(Ore));
			Assert.Equal(8, StoredProduct(157));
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
		public void AMinesSecondSlotIsUnlockedForPremiumCoins()
		{
			Assert.True(Start());
			var mine = MapObject<IMineObject>(3, MineMapId);
			var locked = mine.CurrentProduceSlots.Single(s => !s.IsUnlocked);
			var hard = Resources.HardCurrency;
			var unlocked = false;
			Get<SignalMineSlotUnlocked>().AddOnce(() => unlocked = true);

			mine.UnlockSlot(locked);
			Settle();

			Assert.True(unlocked);
			Assert.True(locked.IsUnlocked);
			Assert.Equal(2, mine.AvailableSlotsCount);
			Assert.Equal(hard - 5, Resources.HardCurrency); // the mine's slot_hard_cost
			Assert.Equal(hard - 5, GameState.Int(_server.State.Profile["premium_coins"]));
			Assert.Equal(2, GameState.Int(_server.State.FindMapObject(MineMapId)["slots_avaible"]));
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
