/*
 * Quest condition met once a target number of buildings of one type, at or above a given level,
 * have been built. Type, level and amount come from the params list or are copied from a
 * prototype. InitLocalStateData counts matching constructed buildings across every city map, and
 * StartEvaluateCondition then adds one for each matching build-finished event. CheckForAchiev
 * clamps the count to the amount, sets the achieved flag, unsubscribes and reports whether that
 * happened, so the event handler sends a progress update only while the goal is still open.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Utilities;
using AllaVex.GameLogic.Utilites;

namespace AllaVex.GameLogic.Quests
{
    public class BuildBuildingByTypeCondition : Condition, IBuildBuildingByTypeCondition
    {
        public BuildBuildingByTypeCondition()
        {

        }

        #region Api Functions

        [Inject]
        public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

        public int Amout
        {
            get;
            set;
        }

        public int CurrentCount
        {
            get;
            set;
        }

        public override string Description
        {
            get
            {
                // The arguments are current count, amount, localized type name and the level shown
                // one higher, so Level 2 appears as 3; SafeFormat receives them in that order for
                // the template.
                return LocalizationUtils.SafeFormat(base.Description, CurrentCount, Amout, LocalizationUtils.GetMapObjectTypeText(BuildingType), Level + 1);
            }
        }

        public override void InitServerBalanceData()
        {
            // Each value is applied only if it parses, so missing keys keep their earlier values.
            int outValue;
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out outValue))
            {
                BuildingType = (MapObjectintTypes)outValue;
            }

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out outValue))
            {
                Level = outValue;
            }

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_3"), out outValue))
            {
                Amout = outValue;
            }
        }

        public override void InitServerStatesData()
        {
            base.InitServerStatesData();
            int outValue;
            // CurrentCount is overwritten only when the value parses.
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_3"), out outValue))
            {
                CurrentCount = outValue;
            }
        }
        public override void InitFromPrototype(ICondition condition)
        {
            base.InitFromPrototype(condition);
            IBuildBuildingByTypeCondition typedCondition = condition as IBuildBuildingByTypeCondition;
            // Unlike the auction conditions, this also copies progress (CurrentCount) from the
            // prototype.
            if (typedCondition != null)
            {
                BuildingType = typedCondition.BuildingType;
                Level = typedCondition.Level;
                Amout = typedCondition.Amout;
                CurrentCount = typedCondition.CurrentCount;
            }
        }
        protected override ICondition GetNewConditionInstance
        {
            get
            {
                return jInjectionBinder.GetInstance<IBuildBuildingByTypeCondition>();
            }
        }

        protected override void CopyMembers(ICondition target)
        {
            base.CopyMembers(target);
            IBuildBuildingByTypeCondition typedTarget = target as IBuildBuildingByTypeCondition;
            if (typedTarget == null)
            {
                return;
            }
            typedTarget.BuildingType = this.BuildingType;
            typedTarget.Level = this.Level;
            typedTarget.Amout = this.Amout;
            typedTarget.CurrentCount = this.CurrentCount;
        }

        [Inject]
        public IMapObjectsData MapObjectsData { get; set; }


        public override Requirement GetConditionRequirement()
        {
            // The building type's numeric value fills the first slot, where the auction conditions
            // pass 0.
            return new Requirement((int)BuildingType, Amout, CurrentCount);
        }

        [Inject]
        public SignalOnMapObjectBuildFinished jOnMapObjectBuildingFinishedSignal { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        public override void StartEvaluateCondition()
        {
            jOnMapObjectBuildingFinishedSignal.AddListener(OnBuidingUpdate);
        }

        private void OnBuidingUpdate(IMapObject mapObject)
        {
            if (mapObject.MapObjectType == BuildingType)
            {
                // A building above the required level also counts.
                if (mapObject.Level >= Level)
                {
                    CurrentCount += 1;

                    // No update is dispatched here on achievement, because the IsAchived setter
                    // fires SignalOnAchived instead.
                    if (!CheckForAchiev())
                    {
                        jOnAchievementUpdateSignal.Dispatch(this);
                    }
                }
            }
        }

        private bool CheckForAchiev()
        {
            if (CurrentCount >= Amout)
            {
                // Example: with Amout 3, a CurrentCount that reaches 4 is stored as 3.
                CurrentCount = Amout;
                IsAchived = true;
                jOnMapObjectBuildingFinishedSignal.RemoveListener(OnBuidingUpdate);
                return true;
            }

            return false;
        }

        public override void InitLocalStateData()
        {
            // Reset first, so the count is recomputed from the maps rather than added to a
            // restored value.
            CurrentCount = 0;
            foreach (var map in jPlayerProfile.UserCity.CityMaps)
            {
                CurrentCount += map.MapObjects.Count(b => {

                    // IsConstructed skips unfinished buildings. Example: two maps holding 2 and 1
                    // matching finished buildings give 3, which meets an amount of 3.
                    return b.MapObjectType == BuildingType 
                        && b.Level >= Level 
                        && b.IsConstructed;                
                });
            }

            // The result is ignored here, so no update signal is sent after the local recount.
            CheckForAchiev();
        }

        #endregion Api Functions
    }
}
