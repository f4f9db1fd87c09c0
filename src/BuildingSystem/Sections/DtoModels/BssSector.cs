/*
 * Plain data classes whose property names are the snake_case keys themselves, with no JsonProperty
 * attributes: a sector with its owner, city and type ids, and a city holding its list of sectors.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    public class BssSector 
    {
        public int id { get; set; }
        public int player_id { get; set; }
        public int city_id { get; set; }
        public int section_type { get; set; }
    }

    public class PlayerCity
    {
        public Id<IUserCity> id { get; set; }
        public string name { get; set; }
        public System.Collections.Generic.List<BssSector> bssSectors { get; set; }
    }

}
