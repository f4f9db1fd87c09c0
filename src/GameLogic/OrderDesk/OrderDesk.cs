/*
 * Holds the order desks keyed by business sector, plus shared settings read from JSON, and reloads
 * them from the server. After injection, PostConstruct subscribes to sector updates, level-ups and
 * tutorial completion. Each of these calls LoadOrderDesks with this instance as the target.
 * Assigning OrderDesksDictionary stamps every desk with its key as its sector id.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.OrderDesk
{
	public class OrderDesks : IOrderDesks
	{
		[Inject] public SignalOnUserBusinessSectorsUpdate jSignalOnUserBusinessSectorsUpdate { get; set; }

		[Inject] public UserLevelUpSignal jUserLevelUpSignal { get; set; }

		[Inject] public SignalOnFinishTutorial jSignalOnFinishTutorial {get;set;}

		[Inject]public IServerCommunicator jServerCommunicator { get; set; }

		[Inject]public IGameManager jGameManager { get; set; }

		[JsonProperty("nano_gems")]
		public int NanoGems { get; set; }


		private Dictionary<int, IOrderDesk> _orderDesksDictionary = new Dictionary<int, IOrderDesk>();

		[JsonProperty("sectors")] 
		public Dictionary<int, IOrderDesk> OrderDesksDictionary
		{
			get { return _orderDesksDictionary; }
			set
			{
				// The loop gives every desk its BusinessSectorID from its key; assigning null
				// throws in the foreach.
				_orderDesksDictionary = value;

				foreach (var keyValuePair in _orderDesksDictionary)
				{
					keyValuePair.Value.BusinessSectorID = keyValuePair.Key;
				}
			}
		}

		[JsonProperty("skip_price")]
		public int SkipWaitingOrderPriceInt
		{
			// Write-only JSON hook: a skip_price of 5 becomes a Price of 5 hard currency and 0
			// soft, marked OnlyHard.
			set { SkipWaitingOrderPrice = new Price()
			{
				HardPrice = value, SoftPrice = 0, PriceType = PriceType.OnlyHard
			}; }
		}

		[JsonIgnore] public Price SkipWaitingOrderPrice { get; set; }

		public OrderDesks()
		{
			if (OrderDesksDictionary == null)
			{
				OrderDesksDictionary = new Dictionary<int, IOrderDesk>();
			}
		}

		

		public IOrderDesk GetOrderDesk(Id<IBusinessSector> businessSectorID)
		{
			// Returns null for a sector with no desk instead of throwing.
			if (OrderDesksDictionary.ContainsKey(businessSectorID.Value))
			{
				return OrderDesksDictionary[businessSectorID.Value];
			}

			return null;
		}

		[PostConstruct]
		public void PostConstruct()
		{
			// Removing each listener before adding it keeps a repeated PostConstruct from
			// registering the same handler twice.
			jSignalOnUserBusinessSectorsUpdate.RemoveListener(OnSectorsUpdate);
			jSignalOnUserBusinessSectorsUpdate.AddListener(OnSectorsUpdate);

			jUserLevelUpSignal.RemoveListener(OnUserLevelUp);
			jUserLevelUpSignal.AddListener(OnUserLevelUp);

			jSignalOnFinishTutorial.RemoveListener(ReloadOrderDesksFromServer);
			jSignalOnFinishTutorial.AddListener(ReloadOrderDesksFromServer);
		}

		private void OnUserLevelUp(LevelUpStructure obj)
		{
			ReloadOrderDesksFromServer();
		}

		private void OnSectorsUpdate(List<Id<IBusinessSector>> obj)
		{
			ReloadOrderDesksFromServer();
		}

		private void ReloadOrderDesksFromServer()
		{
			// All three triggers end here. The completion callback does nothing, so callers get no
			// notice when loading ends.
			jServerCommunicator.LoadOrderDesks(this, desks => { });
		}
	}
}
