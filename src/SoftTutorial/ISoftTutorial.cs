/*
 * Marks a soft tutorial done and flags whether one is running.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial
{
    public interface ISoftTutorial
    {
        bool IsSomeTutorialNowWorking { get; set; }

        void SoftTutorialCompleted(SoftTutorialType softTutorialType);
    }
}
