/*
 * Deserialized entry for one daily bonus day: its number, title, description, and the award
 * actions read from "award-actions".
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AllaVex.GameLogic.Quests;

namespace Assets.Scripts.GameLogic.DailyBonus.Impl
{
    public class DailyBonusData
    {
        [JsonProperty("day")] 
        public int Day { get; set; }

        [JsonProperty("title")] 
        public string Title { get; set; }

        [JsonProperty("description")] 
        public string Description { get; set; }
        
        [JsonProperty("award-actions")] 
        public List<IAwardAction> AwardActionDatas { get; set; }
    }
}
