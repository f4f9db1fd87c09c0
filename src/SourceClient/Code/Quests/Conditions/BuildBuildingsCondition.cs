/*
 * Tracks a quest goal of owning a number of buildings of one type at or above a level. Targets
 * come from server balance parameters or from a prototype. The starting count comes either from
 * server state or from counting constructed objects across every city map of the player. After
 * StartEvaluateCondition, each verified matching build raises the count until CheckForAchiev
 * clamps it at Amout, marks the goal achieved and detaches the listener.
 */
using System;
using System.Linq;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.Quests
{
    public class BuildBuildingsCondition : Condition, IBuildBuildingsCondition
    {
        public BuildBuildingsCondition()
        {
            
        }

        public Id<IMapObjectType> BuildingId { get; set; }
        public int Amout { get; set; }
        private int _currentCount { get; set; }

        [Inject]
        public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

        public override string Description
        {
            // Format arguments are the current count, the target, the building name and the
            // required level shown one higher than the stored Level.
            get { return LocalizationUtils.SafeFormat(base.Description, _currentCount, Amout, LocalizationUtils.GetBuildingText(BuildingId), Level + 1); }
        }

        public override void InitServerBalanceData()
        {
            int value;

            // Each balance key is parsed on its own; a missing or non-numeric value leaves that
            // property unchanged.
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
                BuildingId = (Id<IMapObjectType>)value;

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out value))
                Level = value;

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_3"), out value))
                Amout = value;
        }

        public override void InitServerStatesData()
        {
            base.InitServerStatesData();
            int value;
            // Saved progress is read from the value_3 entry of ServerParams; if it does not parse,
            // the count keeps its prior value.
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_3"), out value))
                _currentCount = value;
        }

        public override void InitFromPrototype(ICondition condition)
        {
            base.InitFromPrototype(condition);
            var cond = condition as IBuildBuildingsCondition;

            if (cond != null)
            {
                BuildingId = cond.BuildingId;
                Level = cond.Level;
                Amout = cond.Amout;
            }
        }

        protected override ICondition GetNewConditionInstance
        {
            get { return jInjectionBinder.GetInstance<IBuildBuildingsCondition>(); }
        }

        protected override void CopyMembers(ICondition target)
        {
            base.CopyMembers(target);

            var cond = target as IBuildBuildingsCondition;

            if (cond == null)
                return;

            cond.BuildingId = BuildingId;
            cond.Level = Level;
            cond.Amout = Amout;

        }

        [Inject]
        public IMapObjectsData MapObjectsData { get; set; }

        public override Requirement GetConditionRequirement()
        {
            // Reports the building type id, the target amount and the progress so far.
            return new Requirement(BuildingId.Value, Amout, _currentCount);
        }

        [Inject]
        public SignalBuildFinishVerificated jSignalBuildFinishVerificated { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        public override void StartEvaluateCondition()
        {
            jSignalBuildFinishVerificated.AddListener(OnBuildFinishVerificated);
        }

        void OnBuildFinishVerificated (IMapObject mapObject)
        {
            // Level is a minimum, so an upgraded building also counts.
            if (mapObject.ObjectTypeID == BuildingId && mapObject.Level >= Level)
            {
                _currentCount ++;
                // An update is dispatched only while the goal is unfinished; the build that
                // completes it dispatches nothing here.
                if (!CheckForAchiev())
                    jOnAchievementUpdateSignal.Dispatch(this);
            }
        }

        bool CheckForAchiev()
        {
            // Example: Amout 3 and count 2, one more matching build gives 3, which stays 3, sets
            // IsAchived and removes the listener so later builds leave the count alone.
            if (_currentCount >= Amout)
            {
                _currentCount = Amout;
                IsAchived = true;
                jSignalBuildFinishVerificated.RemoveListener(OnBuildFinishVerificated);
                return true;
            }
            return false;
        }

        public override void InitLocalStateData()
        {
            _currentCount = 0;
            foreach (var cy in jPlayerProfile.UserCity.CityMaps)
            {
                // Only constructed objects count, summed over all city maps; the total may exceed
                // Amout until CheckForAchiev clamps it.
                _currentCount += cy.MapObjects.Count(b => b.ObjectTypeID == BuildingId && b.Level >= Level && b.IsConstructed);
            }
            CheckForAchiev();
        }
    }
}
