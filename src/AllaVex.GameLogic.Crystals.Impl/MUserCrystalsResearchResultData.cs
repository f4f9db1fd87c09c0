/*
 * Holds the server's reply to starting a crystal research: the laboratory object, read from the
 * "laboratory" JSON field.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Crystals.Api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.Crystals.Impl
{

    public class MUserCrystalsResearchResultData : IUserCrystalsResearchResultData
    {
        #region implemented abstract members of IUserCrystalsResearchResultData
        [JsonProperty("laboratory")]
        public ILaboratory laboratory { get; set; }
        #endregion
    }
}
