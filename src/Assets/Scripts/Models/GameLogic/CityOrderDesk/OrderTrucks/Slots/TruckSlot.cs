/*
 * Models one slot of an order truck: a product type and count to deliver, a coin reward and a
 * server status. Load marks the slot loaded and settles products and coins locally at once, then
 * tells the server. Only the server's confirmation dispatches the slot loaded signal that lets
 * trucks try to send, and then runs the caller's callback.
 */
using System;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Orders;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.GameLogic.CityOrderDesk
{
	public class TruckSlot : ITruckSlot
	{
		#region Json Properties

		[JsonProperty("position")]
		public int Position { get; set; }

		[JsonProperty("product_id")]
		public Id<Product> ProductTypeID { get; set; }

		[JsonProperty("id")]
		public Id<ITruckSlot> ID { get; set; }

		[JsonProperty("count")]
		public int ProductsNeed { get; set; }

		[JsonProperty("hard_price")]
		public int HardPrice { get; set; }

		[JsonProperty("status")]
		public int Status { get; set; }

		[JsonProperty("award_coins")]
		public int CoinsReward { get; set; }

		#endregion

		#region Injects
		[Inject]
		public SignalOnOrderTruckSlotLoaded jSignalOnOrderTruckSlotLoaded { get; set; }

		[Inject]
		public IServerCommunicator jServerCommunicator { get; set; }
		
		[Inject]
		public IPlayerProfile jPlayerProfile { get; set; }

		[Inject]
		public IProductsData jProductsData { get; set; }
		#endregion

		#region Properties

		public bool IsLoaded
		{
			get
			{
				return Status == (int)TruckSlotState.Loaded;
			}
			set
			{
				// Maps false to Waiting and true to Loaded, so setting it replaces any other
				// state.
				Status = !value ? (int)TruckSlotState.Waiting : (int)TruckSlotState.Loaded;
			}
		}

		public bool IsProductsEnoughToLoad
		{
			get
			{
				// Compares the player's stock of the product with the need; 7 in stock for a need
				// of 5 is enough.
				return CurrentRequiredProductsCount >= ProductsNeed;
			}
		}

		public int CurrentRequiredProductsCount
		{
			get
			{
				return jPlayerProfile.PlayerResources.GetProductCount(ProductTypeID);
			}
		}
		#endregion

		public void Load(Action onServerConfirmedLoad)
		{
			// A repeat Load on a loaded slot does nothing, so products are not removed and coins
			// are not paid twice.
			if (IsLoaded)
			{
				return;
			}

			IsLoaded = true;
			jPlayerProfile.PlayerResources.RemoveProduct(ProductTypeID, ProductsNeed);
			jPlayerProfile.PlayerResources.AddSoftCurrency(CoinsReward);

			jServerCommunicator.LoadSlot(this, () =>
			{
				jSignalOnOrderTruckSlotLoaded.Dispatch();
				onServerConfirmedLoad();
			});
		}
	}
}
