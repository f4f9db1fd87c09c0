/*
 * Tracks a player's unlock progress for one building at one level. Init needs the injected
 * properties set. It swaps in the balance conditions for that building and level, marks those
 * whose type appears among the saved states as achieved, and starts evaluating the rest with
 * OnConditionUpdate as their listener. When a listening condition reports, OnConditionUpdate
 * requires every condition to be achieved before it sets IsUnlocked and dispatches the
 * building-unlocked signal.
 */
using System.Collections.Generic;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Quests;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
    public class UserUnlockBuilding : IUserUnlockBuilding
    {
        [JsonProperty("building_id")]
        public Id<IMapObjectType> BuildingId { get; set; }

        [JsonProperty("level")] 
        public int Level { get; set; }
        public bool IsUnlocked { get; set; }

        [JsonProperty("unlock_conditions_states")]
        private List<ICondition> _completConditions = new List<ICondition>();
        public List<ICondition> UnlockConditionStates { get; set; }

        //it will be (re)set in Init().
        public IBuildingUnlockData BuildingUnlockBalanceData { get; set; }
        
        public UserUnlockBuilding()
        {
            UnlockConditionStates = new List<ICondition>();
        }


        [Inject]
        public SignalOnBuildingUnlocked jOnBuildingUnlockedSignal { get; set; }

        [Inject]
        public IBuildingsUnlockData jBuildingsUnlockData { get; set; }

        [Inject]
        public IDebug jDebug { get; set; }

        public void Init()
        {
            // Entries that are already unlocked skip the balance lookup and never subscribe to any
            // condition.
            if (IsUnlocked) return;

            BuildingUnlockBalanceData = jBuildingsUnlockData.GetUnlockData(BuildingId, Level);

            // When no balance data is found, the entry logs any conditions it holds and stays
            // locked with its previous condition list.
            if (BuildingUnlockBalanceData == null)
            {
                jDebug.LogError(string.Format("UserUnlockBuilding: couldn't find building unlock balance data with buildingId: {0} and level: {1}", BuildingId, Level));

                if (UnlockConditionStates != null)
                {
                    foreach (var cond in UnlockConditionStates)
                        jDebug.LogError("ConditionId: " + cond.ConditionId.Value);
                }

                return;
            }

            UnlockConditionStates = BuildingUnlockBalanceData.UnlockConditions;




            foreach (var unlockConditionState in UnlockConditionStates)
            {
                // Any saved state of the same type counts; for example, one saved UserLevelAchived
                // state satisfies every balance condition of that type.
                var cond = _completConditions.Find(curr => curr.ConditionType == unlockConditionState.ConditionType);
                if (cond == null)
                {
                    unlockConditionState.SignalOnAchived.AddListener(OnConditionUpdate);
                    unlockConditionState.InitFromPrototype(unlockConditionState);
                    unlockConditionState.StartEvaluateCondition();
                }
                else
                {
                    // Restored conditions get no listener, so the unlock check runs only when some
                    // listening condition reports.
                    unlockConditionState.IsAchived = true;
                }
            }
        }

        private void OnConditionUpdate(ICondition sender)
        {
            if (IsUnlocked) return;

            var conditionIsAchived = true;
            // AND over all conditions; an empty list yields true.
            foreach (var condition in UnlockConditionStates)
            {
                conditionIsAchived &= condition.IsAchived;
            }
            IsUnlocked = conditionIsAchived;
            // Once IsUnlocked is true, later reports return early, so this dispatch does not
            // repeat while the flag stays set.
            if (IsUnlocked)
            {
                jOnBuildingUnlockedSignal.Dispatch(BuildingId);
                
            }
        }
    }
}
