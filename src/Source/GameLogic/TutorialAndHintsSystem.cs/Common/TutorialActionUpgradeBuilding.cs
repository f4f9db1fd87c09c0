/*
 * Completes a tutorial step when a given building reaches a given level. SetBuilding must supply
 * the building and level before the pre-check, which compares the current level directly. Activate
 * listens for verified upgrades, and the handler completes only when both the map id and the new
 * level match.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionUpgradeBuilding : TutorialAction
    {
        IMapBuilding _building;
        int _level;

        [Inject]
        public SignalOnMapBuildingUpgradeVerificated jSignalOnMapBuildingUpgradeVerificated
        {
            get;
            set;
        }

        public void SetBuilding(IMapBuilding building, int level)
        {
            _building = building;
            _level = level;
        }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc())
                return true;

            // The level must match exactly. For example, a building at level 4 against a target of
            // 3 does not count.
            return _building.Level == _level;
        }

        public override void Activate()
        {
            base.Activate();
            jSignalOnMapBuildingUpgradeVerificated.AddListener(OnBuildFinishVerificated);
        }

        void OnBuildFinishVerificated(IMapBuilding obj)
        {
            if (obj.MapID == _building.MapID && obj.Level == _level)
            {
                jSignalOnMapBuildingUpgradeVerificated.RemoveListener(OnBuildFinishVerificated);
                DoCompleteAction();
            }
        }

    }
}
