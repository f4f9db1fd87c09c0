/*
 * Tracks a quest condition that is met once the city's total population reaches a target read from
 * the balance data entry "value_1". Population is not stored here; each check reads
 * ICityPopulation.GetTotalCityPopulation. StartEvaluateCondition checks once and, if the target is
 * not yet met, subscribes to five map and energy signals. The dwelling-house events and every
 * energy change lead to CheckAchive, which on success marks the condition achieved, drops all five
 * listeners and dispatches the achievement update.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Utilites;
using strange.extensions.injector.api;
using AllaVex.GameLogic.Utilities;

namespace AllaVex.GameLogic.Quests
{
    public class PopulationAchivedCondition: Condition,IPopulationAchivedCondition
    {
        [Inject]
        public SignalOnMapObjectBuildFinished jSignalOnMapObjectBuildFinished { get; set; }
        [Inject]
        public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
        [Inject]
        public ICityPopulation jCityPopulation { get; set; }
        [Inject]
        public SignalMoveMapObjectView jSignalMoveMapObjectView { get; set; }
        [Inject]
        public SignalOnEnergyDataChanged jSignalOnEnergyDataChanged { get; set; }
        [Inject]
        public SignalOnBuildingRoadConnectionChanged jSignalOnBuildingRoadConnectionChanged { get; set; }
        [Inject]
        public SignalOnBuildingElectricityChanged jSignalOnBuildingElectricityChanged { get; set; }

        public int PopulationCountToAchive { get; set; }
		
		public override string Description
		{
			get
			{
				// The description shows the live population, so after achievement it can be above
				// the target.
				return LocalizationUtils.SafeFormat(base.Description, jCityPopulation.GetTotalCityPopulation(), PopulationCountToAchive);
			}
		}

		public override void InitFromPrototype(ICondition condition)
        {
            // The cast is to the concrete class rather than the interface, so a prototype of
            // another IPopulationAchivedCondition implementation leaves PopulationCountToAchive
            // unchanged.
            var origCondition = condition as PopulationAchivedCondition;
            if (origCondition == null) return;
            PopulationCountToAchive = origCondition.PopulationCountToAchive;
        }

        protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IPopulationAchivedCondition>(); } }

        protected override void CopyMembers(ICondition target)
        {
            base.CopyMembers(target);
            var result = target as IPopulationAchivedCondition;
            if (result != null) result.PopulationCountToAchive = PopulationCountToAchive;

        }

        public override Requirement GetConditionRequirement()
        {
            // Once the condition is achieved, progress is pinned to the target. A later drop from
            // 500 to 480 still reports 500 of 500.
            int currentPopulation = IsAchived ? PopulationCountToAchive : jCityPopulation.GetTotalCityPopulation();
            return new Requirement(0, PopulationCountToAchive, currentPopulation);
        }

        public override void StartEvaluateCondition()
        {
            int actualPopulation = jCityPopulation.GetTotalCityPopulation();
            // If the target is already met at start, no listener is added and no achievement
            // update is dispatched on this path.
            if (actualPopulation >= PopulationCountToAchive)
            {
                IsAchived = true;
            }
            else
            {
                jSignalOnMapObjectBuildFinished.AddListener(OnMapObjectBuildFinished);
                jSignalMoveMapObjectView.AddListener(OnMapObjectMove);
                jSignalOnEnergyDataChanged.AddListener(OnEnergyChanged);
                jSignalOnBuildingRoadConnectionChanged.AddListener(OnRoadConnectionChanged);
                jSignalOnBuildingElectricityChanged.AddListener(OnMapObjectElectricityChanged);
            }
        }

        /// <summary>
        /// Electricity, road, move and build events are acted on only for dwelling houses. The
        /// boolean argument here is not read.
        /// </summary>
        private void OnMapObjectElectricityChanged(IMapObject mapObject, bool b)
        {
            if (mapObject.MapObjectType == MapObjectintTypes.DwellingHouse)
            {
                CheckAchive();
            }
        }

        private void OnRoadConnectionChanged(IMapObject mapObject)
        {
            if (mapObject.MapObjectType == MapObjectintTypes.DwellingHouse)
            {
                CheckAchive();
            }
        }

        private void OnEnergyChanged(IEnergyData mEnergyData)
        {
            // Energy changes trigger a check every time, because no map object is passed to filter
            // on.
            CheckAchive();
        }

        private void OnMapObjectMove(Vector2F position, IMapObject mapObject)
        {
            if (mapObject.MapObjectType == MapObjectintTypes.DwellingHouse)
            {
                CheckAchive();
            }
        }

        private void OnMapObjectBuildFinished(IMapObject mapObject)
        {
            if (mapObject.MapObjectType == MapObjectintTypes.DwellingHouse)
            {
                CheckAchive();
            }
        }

        private void CheckAchive()
        {
            int actualPopulation = jCityPopulation.GetTotalCityPopulation();
            // The current total is compared with the target, so a population of 1000 against a
            // target of 1000 succeeds. Below the target, the listeners stay active for the next
            // event.
            if (actualPopulation >= PopulationCountToAchive)
            {
                IsAchived = true;
                // All five subscriptions from StartEvaluateCondition are removed before the update
                // is dispatched, so further events no longer reach this condition.
                jSignalOnMapObjectBuildFinished.RemoveListener(OnMapObjectBuildFinished);
                jSignalMoveMapObjectView.RemoveListener(OnMapObjectMove);
                jSignalOnEnergyDataChanged.RemoveListener(OnEnergyChanged);
                jSignalOnBuildingRoadConnectionChanged.RemoveListener(OnRoadConnectionChanged);
                jSignalOnBuildingElectricityChanged.RemoveListener(OnMapObjectElectricityChanged);
                jOnAchievementUpdateSignal.Dispatch(this);
            }
        }

        public override void InitServerBalanceData()
        {
            int result;
            // A non-numeric value leaves the target unchanged.
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
                PopulationCountToAchive = result;
        }

        public override void InitLocalStateData()
        {
        }
    }
}
