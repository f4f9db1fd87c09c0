/*
 * Holds one matched restaurant game as sent by the server: the opponent's profile, the burger list
 * both sides play through, and the AI timing per burger size. Restaurant stores it in FindGame and
 * reads it for the rest of the match.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data
{
    public class RestaurantGame
    {
        // --------------- public data ---------------

        [JsonProperty("profiles")]
 		public RestaurantOpponent Opponent { get; private set; }

		[JsonProperty("burgers")]
		public List<BurgerData> BurgerDatas { get; private set; }

		/// <summary>
		/// Keys are ingredient counts plus one as strings; each value is the time the AI spends on
		/// one burger of that size.
		/// </summary>
		[JsonProperty("ai")]
		public Dictionary<string, float> AITimeByBurgerTypeId { get; private set; }

	    public class RestaurantOpponent
	    {
			[JsonProperty("id")]
		    public string Id { get; private set; }

			/// <summary>
			/// Kept as a string; InitOpponentViewData runs int.Parse on it, which throws on
			/// non-numeric text.
			/// </summary>
			[JsonProperty("level")]
		    public string Level { get; private set; }

			[JsonProperty("fb_id")]
		    public string FbId { get; private set; }

			[JsonProperty("google_id")]
		    public string GoogleId { get; private set; }

			[JsonProperty("game_center_id")]
		    public string GameCenterId { get; private set; }

			[JsonProperty("twitter_id")]
		    public string TwitterId { get; private set; }

			[JsonProperty("name")]
		    public string CityName { get; private set; }
	    }
    }
}
