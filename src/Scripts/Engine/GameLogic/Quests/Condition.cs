/*
 * Base class for quest conditions that are loaded from server JSON and then tracked at runtime.
 * The server supplies the serialized fields: id, type, status, level, building type and the raw
 * params list. Subclasses read their targets out of ServerParams in InitServerBalanceData and
 * their progress in the other Init methods. Achievement is a single flag whose setter fires
 * SignalOnAchived. Clone resolves a fresh instance through the injection binder and lets each
 * subclass copy its own fields through CopyMembers.
 */
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

namespace AllaVex.GameLogic.Quests
{
    public abstract class Condition : ICondition
    {
        /// <summary>
        /// Kept out of JSON, because the serialized status field holds the server's view;
        /// InitServerStatesData turns that status into this flag.
        /// </summary>
        [JsonIgnore]
        protected bool _isAchived;

        public abstract void InitServerBalanceData();

        public Condition()
        {
            // Created here rather than injected, so listeners can subscribe as soon as the object
            // exists; the IsAchived setter relies on it being non-null.
            SignalOnAchived = new Signal<ICondition>();
            _isAchived = false;
        }

        #region ICondition members

        [JsonProperty("condition_id")]
        public Id<ICondition> ConditionId
        {
            get;
            set;
        }

        [JsonProperty("condition_type")]
        public ConditionTypes ConditionType
        {
            get;
            set;
        }

        [JsonProperty("status")]
        public ConditionStates ConditionState
        {
            get;
            set;
        }

        [JsonProperty("level")]
        public int Level
        {
            get;
            set;
        }

        [JsonProperty("params")]
        public List<SerializebleKeyValuePair> ServerParams = new List<SerializebleKeyValuePair>();

        [JsonProperty("building_type")]
        public MapObjectintTypes BuildingType
        {
            get;
            set;
        }

        /// <summary>
        /// Reads through the injected profile, so it only works after injection has filled
        /// jPlayerProfile.
        /// </summary>
        public CityStatistics CityStatistics { get { return jPlayerProfile.UserCity.CityStatistics; } }

        [Inject]
        public IPlayerProfile jPlayerProfile
        {
            get;
            set;
        }

        [Inject, JsonIgnore]
        public virtual IInjectionBinder jInjectionBinder
        {
            get;
            set;
        }

        [JsonIgnore]
        public Signal<ICondition> SignalOnAchived
        {
            get;
            protected set;
        }

        public virtual bool IsAchived
        {
            get
            {
                return _isAchived;
            }
            // Setting true dispatches on every assignment, including repeated ones, while setting
            // false is silent. InitServerStatesData writes the field directly and so raises
            // nothing.
            set
            {
                _isAchived = value;
                if (_isAchived)
                {
                    SignalOnAchived.Dispatch(this);
                }
            }
        }

        public enum ConditionStates
        {
            /// <summary>
            /// Numeric values match the server's status codes, and only Achived (4) counts as
            /// achieved.
            /// </summary>
            NotAchived = 3,
            Achived = 4
        }
        public virtual string Description
        {
            get
            {
                // The key is built from the numeric type, so condition type 7 gives
                // OBJECT_CONDITION_DSCR_7. Subclasses may use the result as a format template.
                return Singleton<LocalizationMLS>.Instance.GetText(string.Format("OBJECT_CONDITION_DSCR_{0}", (int)ConditionType), false);
            }
        }
        public virtual void InitServerStatesData()
        {
            _isAchived = ConditionState == ConditionStates.Achived;
        }
        public virtual void InitFromPrototype(ICondition condition)
        {
            ConditionType = condition.ConditionType;
        }

        #endregion

        protected virtual ICondition GetNewConditionInstance
        {
            get
            {
                // The base resolves by ICondition; subclasses override this to resolve their own
                // interface, so the copy has the right concrete type.
                return jInjectionBinder.GetInstance<ICondition>();
            }
        }
        public virtual object Clone()
        {
            ICondition copy = GetNewConditionInstance;
            CopyMembers(copy);
            return copy;
        }

        protected virtual void CopyMembers(ICondition target)
        {
            // Goes through the property, so cloning an achieved condition fires the copy's
            // SignalOnAchived.
            target.IsAchived = this.IsAchived;
        }
        public abstract Requirement GetConditionRequirement();

        public abstract void StartEvaluateCondition();
        public abstract void InitLocalStateData();
    }
}
