/*
 * Holds the server reply to collecting coins: the coin amount under "coins" and refreshed covered
 * building data under "model", of the type that UpdateBankProperties takes.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Newtonsoft.Json;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
	public class CollectCoinsResponse
	{
		#region Properties

		[JsonProperty("model")]
		public CoveredBuildingInfo BuildingInfo { get; set; }

		[JsonProperty("coins")]
		public int Coins { get; set; }
		#endregion
	}
}
