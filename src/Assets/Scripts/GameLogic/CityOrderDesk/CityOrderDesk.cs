/*
 * Holds the city's order trucks, unlock levels and premium prices as read from JSON, and asks the
 * server to reload them each time the player levels up. PostConstruct must run first to hook the
 * level-up signal; the server reply then replaces the injected desk reference and initializes each
 * of its trucks.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.mediation.impl;

namespace AllaVex.GameLogic.CityOrderDesk
{
	public class CityOrderDesk : ICityOrderDesk 
	{
		[JsonProperty(PropertyName = "orders")]
	    public Dictionary<int, IOrderTruck> OrderTrucks { get; set; }

		[JsonProperty(PropertyName = "levels")]
	    public List<IOrderTruckUnlockLevel> OrderTruckUnlockLevels { get; set; }

		[JsonProperty(PropertyName = "prices")]
	    public List<int> UnlockPremiumPrices { get; set; }

	    [Inject]
	    public IPlayerProfile jPlayerProfile { get; set; }

	    [Inject]
	    public IServerCommunicator jServerCommunicator { get; set; }

	    [Inject]
		public ICityOrderDesk jCityOrderDesk { get; set; }

	    [Inject]
	    public UserLevelUpSignal jOnLevelUpSignal { get; set; }


	    [PostConstruct]
	    public void PostConstruct()
	    {
		    jOnLevelUpSignal.AddListener(someParameter => { ReloadOrdersFromServer(); });
	    }

	    /// <summary>
	    /// Skips the request at level 0 or below; passes this desk to the server call along with
	    /// the callback.
	    /// </summary>
	    public void ReloadOrdersFromServer()
        {
	        if (jPlayerProfile.CurrentLevelData.CurrentLevel > 0)
	        {
		        jServerCommunicator.LoadCityOrderDesk(this, OnCityOrderDeskLoaded);
	        }
	    }

		/// <summary>
		/// A null desk or null truck map is accepted without error; only the injected reference is
		/// replaced, and this object's own properties are not assigned here.
		/// </summary>
		private void OnCityOrderDeskLoaded(ICityOrderDesk cityOrderDesk)
		{
			jCityOrderDesk = cityOrderDesk;
			if (jCityOrderDesk != null && jCityOrderDesk.OrderTrucks != null)
			{
				foreach (var orderTruck in jCityOrderDesk.OrderTrucks)
				{
					orderTruck.Value.Init();
				}
			}
		}

		/// <summary>
		/// Returns MinimumLevel of the first unlock entry whose Count equals truckIndex; such an
		/// entry must exist, because Find yields null when none matches.
		/// </summary>
		public int GetLevelForTruck(int truckIndex)
		{
			return OrderTruckUnlockLevels.Find(unlockLevel => unlockLevel.Count == truckIndex).MinimumLevel;
		}
	}
}
