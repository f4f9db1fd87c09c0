using strange.extensions.signal.impl;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.BuildingSystem.City.Models.Api
{
    public class ShortCityData
    {
        /// <summary>
        /// The server wraps the city payload under the JSON key "object".
        /// </summary>
        [JsonProperty("object")]
        public CityData CityData;
    }

}
