/*
 * Maps a JSON level range and a count onto IOrderTruckUnlockLevel, with all three properties
 * publicly settable.
 */
using Newtonsoft.Json;

namespace AllaVex.GameLogic.CityOrderDesk
{
	public class OrderTruckUnlockLevel : IOrderTruckUnlockLevel
	{

		[JsonProperty("min_level")]
		public int MinimumLevel { get; set; }

		[JsonProperty("max_level")]
		public int MaximumLevel { get; set; }

		[JsonProperty("count")]
		public int Count { get; set; }
	}
}
