/*
 * Hints system state: whether a hint runs, the current one, and city, heavy and farm building
 * counts.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public interface IHintsSystem
    {
        bool IsSomeHintNowWorking { get; }

        IHint CurrentHint { get; }

        int CityBuildingsCount { get; set; }

        int HeavyBuildingsCount { get; set; }

        int FarmBuildingsCount { get; set; }
    }
}
