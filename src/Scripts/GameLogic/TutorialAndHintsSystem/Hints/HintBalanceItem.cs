/*
 * Maps one JSON hint entry: the integer "id" is exposed as HintType through casts both ways,
 * alongside a time value and a maximum call count.
 */
using Newtonsoft.Json;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintBalanceItem : IHintBalanceItem
    {
        /// <summary>
        /// The cast has no range check, so an id with no matching enum member yields an unnamed
        /// HintType value.
        /// </summary>
        public HintType HintType
        {
            get { return (HintType)HintTypeInt; }
            set { HintTypeInt = (int)value; }
        }

        [JsonProperty("id")]
        public int HintTypeInt { get; set; }

        [JsonProperty("time")]
        public int Time { get; set; }

        [JsonProperty("max_calls_count")]
        public int MaximumCallsCount { get; set; }
    }
}
