/*
 * Drives the industry sector's field and power plant through the running game and checks each
 * result on the client and in the server's stored state. The field test taps the field before each
 * step and drags a panel item onto it to plant, fertilize and harvest. Between those steps it
 * skips the remaining time with premium coins. The power test moves one plant's area and checks
 * which factories gain or lose energy. Products given with Own must be added before Start, since
 * the game reads the server's state when it starts.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameServer;
using System.Reflection;
using System.Text.Json.Nodes;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.Utilities;
using UnityEngine;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Extensions.Agricultural;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Popups;
using UnityEngine.EventSystems;
using Assets.LanraRa.Input.InputController;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>Production: agricultural fields and power plants, on the industry map of the stand-in's data.</summary>
	[Collection("GameServer")]
	public class FieldsAndPowerTests : GameTest
	{
		/// <summary>
		/// Map IDs on sector 3: with the plant's area as the game starts, PoweredFactory is inside
		/// it and UnpoweredFactory is not.
		/// </summary>
		private const int FieldMapId = 42, PlantMapId = 40, PoweredFactory = 11, UnpoweredFactory = 41;
		private const int Wheat = 410, Fertilizer = 411; // the field (building 127) grows 1 wheat into 2 in 120 s

		public FieldsAndPowerTests(GameServerFixture server) : base(server)
		{
		}

		private static IPlayerResources Resources => Get<IPlayerProfile>().PlayerResources;

		/// <summary>
		/// Single throws unless exactly one map object has the ID, and the cast throws if that
		/// object is not a T.
		/// </summary>
		private static T MapObject<T>(int mapId) =>
			(T)Get<IGameManager>().GetMap(new Id<IBusinessSector>(3)).MapObjects.Single(o => o.MapID.Value == mapId);

		/// <summary>
		/// The server's record of the crop in the field; it becomes null once the crop is
		/// harvested.
		/// </summary>
		private JsonNode StoredCrop => _server.State.FindMapObject(FieldMapId)["current_producing_good"];

		/// <summary>
		/// The null-conditional index keeps a missing user_products object from throwing before
		/// GameState.Int reads the count.
		/// </summary>
		private int Stored(int product) => GameState.Int(_server.State.Profile["user_products"]?[product.ToString()]);

		private static void Settle() => PlayerLoopHost.Run(0.5f);

		/// <summary>The player has <paramref name="count"/> of <paramref name="product"/> when the game starts.</summary>
		private void Own(int product, int count) => _server.State.AddProduct(product, count);

		/// <summary>The player's tap on the field (the mouse, through InputLayerChecker).</summary>
		private static void TapField()
		{
			// The panel opens on a tap, and the test taps again before each step so the panel is
			// shown for that step.
			Tap(Get<IGameManager>().GetMapView(new Id<IBusinessSector>(3)).GetMapObjectById(new Id<IMapObject>(FieldMapId)));
			Settle();
			Assert.True(UIManager.GetPanel<AgriculturalPanelView>().Visible);
		}

		/// <summary>An item of the field's panel dragged over the field (the panel raycasts the map under it) and let go.</summary>
		private static void DragToField(DraggableItem item)
		{
			var field = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(3)).GetMapObjectById(new Id<IMapObject>(FieldMapId));
			// The pointer sits at the screen position of the field collider's centre, which is
			// where the dragged item is dropped.
			var pointer = new PointerEventData(EventSystem.current)
			{
				position = Camera.main.WorldToScreenPoint(field.GetComponent<Collider>().bounds.center)
			};
			// Calls follow the order in which Unity's event system raises a drag: down, begin,
			// drag, end, up.
			item.OnPointerDown(pointer);
			item.OnBeginDrag(pointer);
			item.OnDrag(pointer);
			item.OnEndDrag(pointer);
			item.OnPointerUp(pointer);
			Settle();
		}

		[Fact]
		public void AFieldIsPlantedFertilizedSkippedAndHarvestedFromItsPanel()
		{
			Own(Wheat, 1);
			Own(Fertilizer, 1);
			Assert.True(Start());
			var field = MapObject<IAgriculturalField>(FieldMapId);
			var panel = UIManager.GetPanel<AgriculturalPanelView>();

			TapField();
			// Planting uses the only wheat, so both the client and the server hold 0, and the
			// server's crop record names product 410.
			DragToField(panel.DraggablePlantItems[0]);
			Assert.Equal(AgriculturalFieldState.Progress1, field.CurrentState);
			Assert.Equal(0, Resources.GetProductCount(new Id<Product>(Wheat)));
			Assert.Equal(0, Stored(Wheat));
			Assert.Equal(Wheat, GameState.Int(StoredCrop["product_id"]));

			// the fertilizer halves the growing time
			TapField();
			DragToField(panel.transform.Find("Fertilizer/Item").GetComponent<DraggableCropItem>());
			Assert.True(field.IsFertilized);
			// The 120 s growing time halved gives 60 s; the lower bound of 55 leaves room for the
			// frames already run since planting.
			Assert.InRange(field.GrowingTimeLeft, 55, 60);
			Assert.Equal(0, Resources.GetProductCount(new Id<Product>(Fertilizer)));
			Assert.Equal(0, Stored(Fertilizer));
			Assert.InRange(GameState.Int(_server.State.View(StoredCrop)["done_at"]), 55, 60);

			// the rest skipped for premium coins (game/skip prices a wait under 60 s at 1)
			PassTime(5);
			var hard = Resources.HardCurrency;
			TapField();
			Click(panel.SkipButton);
			Click(((PopupsManager)Get<IPopupManager>()).Get<BuyPopupView>().YesButton);
			Settle();
			Assert.Equal(AgriculturalFieldState.Progress3, field.CurrentState);
			Assert.Equal(hard - 1, Resources.HardCurrency);
			Assert.Equal(hard - 1, GameState.Int(_server.State.Profile["premium_coins"]));

			// the crop harvested into the warehouse
			var experience = Get<IPlayerProfile>().CurrentLevelData.CurrentExp;
			TapField();
			DragToField(panel.DraggableCropItem);
			Assert.Equal(AgriculturalFieldState.Empty, field.CurrentState);
			Assert.Equal(2, Resources.GetProductCount(new Id<Product>(Wheat)));
			Assert.Equal(2, Stored(Wheat));
			Assert.Equal(experience + 2, Get<IPlayerProfile>().CurrentLevelData.CurrentExp); // the wheat's exp_up, on both sides
			Assert.Equal(experience + 2, GameState.Int(_server.State.Profile["experience"]));
			Assert.Null(StoredCrop);
			// The HUD shows the total count of all products, not only wheat, and it updates only
			// after the animation ends, so the test waits for it.
			Assert.True(PlayerLoopHost.RunUntil(() => UIManager.GetPanel<Assets.Scripts.Engine.UI.Views.Hud.HudView>().transform.Find("_warehouseCounter/ValueLabel")
				.GetComponent<TMPro.TextMeshProUGUI>().text == Resources.ProductsCount.ToString(), 5), "the HUD's warehouse counter once the crop has flown");
		}

		[Fact]
		public void APowerPlantSuppliesTheFactoryInItsAreaAndNotTheOneOutside()
		{
			Assert.True(Start());
			var plant = MapObject<IPowerPlantMapObject>(PlantMapId);
			IFactoryObject near = MapObject<IFactoryObject>(PoweredFactory), far = MapObject<IFactoryObject>(UnpoweredFactory);
			Assert.True(near.IsEnabledEnergy);
			Assert.False(far.IsEnabledEnergy);

			// The layout is switched on the model directly rather than through the panel; Settle
			// lets the server's answer arrive before the checks.
			plant.SwitchAoeLayout(AoeLayout.BottomRight); // the energy layout panel's toggle: the area lies below right of the plant
			Settle();

			Assert.True(far.IsEnabledEnergy);
			Assert.False(near.IsEnabledEnergy);
			// After the switch the plant covers only factory 41, and factory 11's list of covering
			// plants is empty.
			Assert.Equal(new[] { UnpoweredFactory }, plant.CoveredBuildings.Select(i => i.Value));
			Assert.Equal(new[] { PlantMapId }, far.EnergyCoverBuildings.Select(i => i.Value));
			Assert.Empty(near.EnergyCoverBuildings);
			Assert.True(_server.State.FindMapObject(UnpoweredFactory)["energy"]!.GetValue<bool>());
			Assert.False(_server.State.FindMapObject(PoweredFactory)["energy"]!.GetValue<bool>());
		}
	}
}
