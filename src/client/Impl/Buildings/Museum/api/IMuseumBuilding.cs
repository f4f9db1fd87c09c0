/*
 * Declares a museum building with a settable cup flag and an achievement item over it.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface IMuseumBuilding : IMapBuilding
    {
        bool IsCupAdded { get; set; }

        AchievementItem CupOverBuilding {get; set; }
    }
}
