/*
 * Tutorial step for fast-finishing the headquarters build, which routes the tutorial into the farm
 * or the heavy-industry branch. Execute has two paths: if the step is already complete, it only
 * re-fires the branch signal, and only while the tutorial itself is unfinished; otherwise it
 * retains the command and hands OnStepComplete to the step-started signal. OnStepComplete records
 * the step, fires the branch signal for the headquarters on the current city map and then releases
 * the command.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    //tutotial_20.1 Фастим постройку ХК
    //#####################################################################################

    public class StepCommandFastFinishBuildHQ : StepCommandBase
    {
        [Inject]
        public AllaVex.GameLogic.GameManager.Models.api.IGameManager GameManager { get; set; }

        [Inject]
        public SignalTutorialFarmHQBranch SignalTutorialFarmHqBranch { get; set; }
        [Inject]
        public SignalTutorialHeavyHQBranch SignalTutorialHeavyHqBranch { get; set; }

        public override api.StepType StepType
        {
            get { return api.StepType.FastFinishHQBuilding; }
        }

        public override void Execute()
        {
            // This path never calls Retain, so the command is not kept alive and OnStepComplete is
            // never wired up.
            if (IsStepCompleted)
            {
                if (!jTutorial.IsTutorialCompleted)
                {
                    // Searches the city's maps for the one whose sector id is 1, rather than using
                    // the current map as OnStepComplete does.
                    var hqMapObject =
                        (IHeadQuarter)
                        GameManager.CurrentUserCity.CityMaps.Find(curr => curr.BusinessSectorId == new Id<IBusinessSector>(1)).FindMapObject(
                            MapObjectintTypes.HeadQuarter);

                    // The two checks are separate ifs, so a target sector that is neither
                    // Industrial nor Farm fires no signal.
                    if (hqMapObject.TargetSector.Value == (int)BusinessSectorIds.Industrial)
                    {
                        SignalTutorialHeavyHqBranch.Dispatch();
                    }

                    if (hqMapObject.TargetSector.Value == (int)BusinessSectorIds.Farm)
                    {
                        SignalTutorialFarmHqBranch.Dispatch();
                    }
                }
                return;
            }
            // Retain keeps the command alive until OnStepComplete calls Release.
            Retain();
            jDebug.Log($"<color=cyan>Tutorial Step Command retain with type {StepType}</color>", true);
            jSignalOnTutorialStepStarted.Dispatch(StepType, OnStepComplete);
        }

        public override void OnStepComplete()
        {
            jTutorial.StepCompleted(StepType);

            jDebug.Log($"<color=cyan>Tutorial Step Command release with type {StepType}</color>", true);
            var hqMapObject = (IHeadQuarter)GameManager.CurrentCityMap.FindMapObject(MapObjectintTypes.HeadQuarter);

            if (hqMapObject.TargetSector.Value == (int)BusinessSectorIds.Industrial)
            {
                SignalTutorialHeavyHqBranch.Dispatch();
            }

            if (hqMapObject.TargetSector.Value == (int)BusinessSectorIds.Farm)
            {
                SignalTutorialFarmHqBranch.Dispatch();
            }
            Release();
        }
    }
}
