/*
 * Carries a laboratory reference; ILaboratory.StartCrystalResearch hands it to its callback.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.GameLogic.Crystals.Api
{
    public interface IUserCrystalsResearchResultData
    {
        ILaboratory laboratory { get; set; }
    }
}
