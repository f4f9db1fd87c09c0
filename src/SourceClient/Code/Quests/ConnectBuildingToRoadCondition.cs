/*
 * Marks a quest goal achieved when a building of type BuildingTypeId reports that it is connected
 * to the general road. Only the road-connection signal, subscribed in StartEvaluateCondition, sets
 * IsAchived here. InitLocalStateData computes nothing, so an already connected building counts
 * only once the signal fires for it. The first match unsubscribes the handler, and this class
 * dispatches no achievement update signal.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.Quests
{
    public class ConnectBuildingToRoadCondition : Condition, IConnectBuildingToRoadCondition
    {
        public ConnectBuildingToRoadCondition()
        {
            
        }
        
        public Id<IMapObjectType> BuildingTypeId { get; set; }

        [Inject]
        public SignalOnBuildingRoadConnectionChanged jSignalOnBuildingRoadConnectionChanged { get; set; }

        public override string Description
        {
            get { return LocalizationUtils.SafeFormat(base.Description, LocalizationUtils.GetBuildingText(BuildingTypeId)); }
        }

        public override void InitServerBalanceData()
        {
            int value;

            // A missing or unparsable value_1 leaves BuildingTypeId unchanged.
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
                BuildingTypeId = (Id<IMapObjectType>)value;
        }

        public override void InitFromPrototype(ICondition condition)
        {
            base.InitFromPrototype(condition);
            var cond = condition as IConnectBuildingToRoadCondition;

            if (cond != null)
            {
                BuildingTypeId = cond.BuildingTypeId;
            }
        }

        protected override ICondition GetNewConditionInstance
        {
            get { return jInjectionBinder.GetInstance<IConnectBuildingToRoadCondition>(); }
        }

        public override Requirement GetConditionRequirement()
        {
            // Binary progress: 1 of 1 once achieved, otherwise 0 of 1.
            return new Requirement(BuildingTypeId.Value, 1, IsAchived ? 1 : 0);
        }

        protected override void CopyMembers(ICondition target)
        {
            base.CopyMembers(target);

            var cond = target as IConnectBuildingToRoadCondition;

            if (cond == null)
                return;

            cond.BuildingTypeId = BuildingTypeId;
        }

        public override void StartEvaluateCondition()
        {
            jSignalOnBuildingRoadConnectionChanged.AddListener(OnChangedMapObjectOnServer);
        }

        /// <summary>
        /// No local state is computed; within this class, achievement depends only on the
        /// connection signal.
        /// </summary>
        public override void InitLocalStateData()
        {
        }

        void OnChangedMapObjectOnServer(IMapObject obj)
        {
            // Objects that are not IMapBuilding are ignored, as are buildings of other types or
            // buildings not connected to the general road.
            var mapObject = obj as IMapBuilding;

            if (mapObject != null && mapObject.ObjectTypeID == BuildingTypeId && mapObject.IsConnectedToGeneralRoad)
            {
                // Since the listener is removed at once, later connection changes, including a
                // disconnection, cannot undo IsAchived.
                jSignalOnBuildingRoadConnectionChanged.RemoveListener(OnChangedMapObjectOnServer);
                IsAchived = true;
            }
                
        }
    }
}
