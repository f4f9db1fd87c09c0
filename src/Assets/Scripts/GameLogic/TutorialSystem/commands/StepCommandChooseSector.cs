/*
 * Tutorial step for picking the business sector, which on completion sends the tutorial into the
 * farm or the industrial branch. OnStepComplete asks the tutorial to jump to the matching
 * quest-showing step and passes DoRelease as the jump's callback, so the step-completed signal,
 * the log line and the command release all wait for that callback instead of running straight
 * away.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;

namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // Choose Sector (farm or industrial)
    //tutorial_01.2 choose sector
    //#####################################################################################

    public class StepCommandChooseSector : StepCommandBase
    {
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }
        [Inject]
        public SignalOnTutorialStepCompleted jSignalOnTutorialStepCompleted { get; set; }

        [Inject]
        public SignalPreloaderCloudHideEnded jSignalPreloaderCloudHideEnded { get; set; }

        public override StepType StepType
        {
            get { return StepType.ChooseSector; }
        }

        public override void OnStepComplete()
        {
            // Farm wins whenever the profile lists the farm sector id; any other set of sectors,
            // an empty one included, picks the industrial branch.
            jTutorial.JumpStep(
                jPlayerProfile.AvailableBusinessSectors.Contains(new Id<IBusinessSector>((int)BusinessSectorIds.Farm)) ? StepType.Farm_ShowQuest : StepType.Industrial_ShowQuest,
                DoRelease);
        }

        private void DoRelease()
        {
            jSignalOnTutorialStepCompleted.Dispatch(StepType);
            jDebug.Log($"<color=cyan>Tutorial Step Command release with type {StepType}</color>", true);
            Release();
        }
    }
}
