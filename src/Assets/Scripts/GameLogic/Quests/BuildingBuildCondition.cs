/*
 * Tracks whether a constructed building of type BuildingTypeId stands at Level or higher. Type and
 * level come from the server params or from a prototype, and are copied into clones. The condition
 * then either finds such a building already on the city maps (InitLocalStateData) or waits for
 * SignalBuildFinishVerificated. On a match it marks itself achieved, stops listening and
 * dispatches OnAchievementUpdateSignal.
 */
using System.Linq;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Условие: построить постройку заданного типа (не ниже уровня Level).
    /// </summary>
    public class BuildingBuildCondition : Condition, IBuildingBuildCondition
    {
        public Id<IMapObjectType> BuildingTypeId { get; set; }

        [Inject]
        public SignalBuildFinishVerificated jSignalBuildFinishVerificated { get; set; }

        [Inject]
        public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

        public override string Description
        {
            // {0} gets the building's text and {1} the level plus one: Level 2 is shown as 3.
            get { return LocalizationUtils.SafeFormat(base.Description, LocalizationUtils.GetBuildingText(BuildingTypeId), Level + 1); }
        }

        public override void InitServerBalanceData()
        {
            int value;

            // value_1 is the building type id and value_2 the minimum level; an unparsable param
            // leaves the property unchanged.
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
                BuildingTypeId = new Id<IMapObjectType>(value);

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out value))
                Level = value;
        }

        public override void InitFromPrototype(ICondition condition)
        {
            base.InitFromPrototype(condition);
            var cond = condition as IBuildingBuildCondition;

            if (cond != null)
            {
                BuildingTypeId = cond.BuildingTypeId;
                Level = cond.Level;
            }
        }

        protected override ICondition GetNewConditionInstance
        {
            get { return jInjectionBinder.GetInstance<IBuildingBuildCondition>(); }
        }

        protected override void CopyMembers(ICondition target)
        {
            base.CopyMembers(target);

            var cond = target as IBuildingBuildCondition;

            if (cond == null)
                return;

            cond.BuildingTypeId = BuildingTypeId;
            cond.Level = Level;
        }

        public override Requirement GetConditionRequirement()
        {
            // One building is always needed; the current count is 1 once achieved, else 0. With no
            // building type the id is 0.
            return new Requirement(BuildingTypeId == null ? 0 : BuildingTypeId.Value, 1, IsAchived ? 1 : 0);
        }

        public override void StartEvaluateCondition()
        {
            jSignalBuildFinishVerificated.AddListener(OnBuildFinishVerificated);
        }

        private void OnBuildFinishVerificated(IMapObject mapObject)
        {
            // A building of another type, or below Level, leaves the condition waiting.
            if (mapObject.ObjectTypeID != BuildingTypeId || mapObject.Level < Level)
                return;

            IsAchived = true;
            jSignalBuildFinishVerificated.RemoveListener(OnBuildFinishVerificated);
            jOnAchievementUpdateSignal.Dispatch(this);
        }

        public override void InitLocalStateData()
        {
            if (IsAchived)
                return;

            // Checks every city map for a constructed object of the type at Level or higher.
            // Unlike the signal path, a match here dispatches no achievement update; it also
            // removes the listener in case StartEvaluateCondition had added it.
            bool isBuilt = jPlayerProfile.UserCity.CityMaps.Any(map =>
                map.MapObjects.Any(b => b.ObjectTypeID == BuildingTypeId && b.Level >= Level && b.IsConstructed));

            if (isBuilt)
            {
                IsAchived = true;
                jSignalBuildFinishVerificated.RemoveListener(OnBuildFinishVerificated);
            }
        }
    }
}
