/*
 * Models a laboratory building that researches crystals over a timed cycle. Generation time and
 * color chances are kept as strings from the JSON rules and parsed on each read.
 * CurrentProducingTime encodes the cycle: -1 ready to start, 0 ready to collect, positive seconds
 * still running. Start, skip and collect requests go to the server communicator keyed by the map
 * id; collecting resets the cycle and adds the received crystals to the player's resources.
 * Remaining time is measured from when timers are initialised, and reading buildTimeLeft moves an
 * expired cycle to ready to collect.
 */
using System;
using System.Globalization;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Crystals.Api;
using AllaVex.GameLogic.Crystals.Impl;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers;
using strange.extensions.signal.impl;
using Break = Assets.LanraRa.Utilities.Break;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MLaboratory : MapBuilding, ILaboratory
    {
        /// <summary>
        /// Raw rule values kept as strings; the properties below parse them on each access.
        /// </summary>
        public class Rules
        {
            public string generation_time = string.Empty;
            public string chance_red = string.Empty;
            public string chance_green = string.Empty;
            public string chance_blue = string.Empty;
        }

        [Inject]
        public SignalOnAddCrystalAction jSignalOnAddCrystalAction { get; set; }

        [Inject]
        public SignalOnCrystalCollect jSignalOnCrystalCollect { get; set; }

        [Inject]
        public SignalOnNanoGemsDropped jSignalOnNanoGemsDropped { get; set; }

        [JsonProperty("rules")]
        public Rules LaboratoryRules { get; set; }

        public double ChanceRed
        {
            // Invariant culture makes "0.25" read as a quarter whatever the device locale.
            get { return double.Parse(LaboratoryRules.chance_red, CultureInfo.InvariantCulture); }
        }

        public double ChanceGreen
        {
            get { return double.Parse(LaboratoryRules.chance_green, CultureInfo.InvariantCulture); }
        }

        public double ChanceBlue
        {
            get { return double.Parse(LaboratoryRules.chance_blue, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// -1 means no cycle has started; a JSON value gives the seconds left in a running cycle.
        /// </summary>
        private float _currentProducingTime = -1;
        [JsonProperty("time_left_finishing_cycle")]
        public float CurrentProducingTime
        {
            get
            {
                return _currentProducingTime;
            }
            set { _currentProducingTime = value; }
        }

        public double CurrentBuildTime
        {
            get { return double.Parse(LaboratoryRules.generation_time, CultureInfo.InvariantCulture); }
        }

        public override void InitFromPrototype(IMapObject prototype)
        {
            base.InitFromPrototype(prototype);
            // The prototype must be an MLaboratory, as the cast throws otherwise. The rules object
            // is shared, not copied.
            MLaboratory labInfo = (MLaboratory)prototype;
            LaboratoryRules = labInfo.LaboratoryRules;
        }

        public override void InitializeBuildingTimers()
        {
            base.InitializeBuildingTimers();
            // Records now as the reference point that buildTimeLeft adds CurrentProducingTime to.
            SaveStartTime();
        }

        public override object Clone()
        {
            ILaboratory result = Binder.GetInstance<ILaboratory>();
            CopyMembersTo(result);
            return result;
        }

        protected override void CopyMembersTo(IMapObject result)
        {
            base.CopyMembersTo(result);
            // The result must be an MLaboratory. Price, experience and the shared rules object are
            // copied on top of the base members.
            MLaboratory destination = (MLaboratory)result;
            destination.Price = Price;
            destination.UserExpForConstract = UserExpForConstract;
            destination.LaboratoryRules = LaboratoryRules;
            Break.Point(null, null, null);
        }

        #region ILaboratory implementation
        ELaboratoryStatus ILaboratory.Status
        {
            get
            {
                // Any negative value other than -1 falls to the last branch, which runs a failing
                // assertion and reports Error.
                if (CurrentProducingTime == 0)
                {
                    return ELaboratoryStatus.ReadyToCollect;
                }
                else if (CurrentProducingTime == -1)
                {
                    return ELaboratoryStatus.ReadyToStart;
                }
                else if (CurrentProducingTime > 0)
                {
                    return ELaboratoryStatus.WorkInProgress;
                }
                else
                {
                    Assert.Run(false, delegate(object o)
                    {
                        throw new Exception("something is wrong 20160516090040");
                    });
                    return ELaboratoryStatus.Error;
                }
            }
        }

        DateTime _beginBuildTime;
        public DateTime BeginBuildTime
        {
            get
            {
                return _beginBuildTime;
            }
        }
        public TimeSpan buildTimeLeft
        {
            get
            {

                System.DateTime beginTime = BeginBuildTime;
                // The end of the cycle is the saved start plus the remaining seconds. With 300 s
                // remaining, reading 360 s after SaveStartTime gives a span of -60 s.
                System.DateTime endTime = beginTime.AddSeconds(CurrentProducingTime);
                TimeSpan span = endTime - DateTime.Now;
                // Reading this property has a side effect: an expired running cycle is set to 0,
                // which turns the status into ReadyToCollect. The negative span is still returned.
                if (CurrentProducingTime > 0 && span.TotalSeconds < 0)
                {
                    CurrentProducingTime = 0;
                }
                return span;
            }
        }
        public TimeSpan buildTimeMax
        {
            get
            {
                // Full cycle length, from the rules' generation time in seconds.
                float restorationTimeSec = float.Parse(LaboratoryRules.generation_time);
                TimeSpan maxTime = TimeSpan.FromSeconds(restorationTimeSec);
                return maxTime;
            }
        }
        #endregion

        public void StartCrystalResearch(Action<IUserCrystalsResearchResultData> onUserCrystalsDataLoaded)
        {
            // GetMapIDString is passed as a delegate, so the id is read whenever the communicator
            // calls it.
            jServerCommunicator.StartCrystalResearch(GetMapIDString, onUserCrystalsDataLoaded);
        }

        public void SkipResearchWaiting()
        {
            // The completion callback is empty, so no local state changes here.
            jServerCommunicator.SkipResearchWaiting(GetMapIDString, () => { });
        }

        public void CollectCrystalsInLab(Action<IUserCrystalsCollectResultData> onGetAnswer)
        {
            jServerCommunicator.CollectCrystalsInLab(GetMapIDString, delegate(IUserCrystalsCollectResultData result)
            {
                // Back to ReadyToStart as soon as the server answers.
                CurrentProducingTime = -1;
                // The existing pack for the received color is read before anything is added, so
                // the difference below uses the old count.
                ICrystallPackData savedCrystal = jPlayerProfile.PlayerResources.GetCristallPackByType(result.crystals.type);
                jSignalOnAddCrystalAction.Dispatch(new CrystalInfo(GetMapIDString(), result.crystals.type.ToString()));
                // These signals fire before the player's crystal totals are updated below.
                jSignalOnCrystalCollect.Dispatch();

                if (savedCrystal == null)
                {
                    jPlayerProfile.PlayerResources.AddCrystals(result.crystals);
                }
                else
                {
                    // The server count is treated as the new total, so only the difference is
                    // added: 7 received with 5 held adds 2.
                    ICrystallPackData validateColorPack = new CrystallPackData
                    {
                        count = result.crystals.count - savedCrystal.count,
                        type = savedCrystal.type
                    };
                    jPlayerProfile.PlayerResources.AddCrystals(validateColorPack);
                }

                if (result.nano_gems > 0)
                {
                    jSignalOnNanoGemsDropped.Dispatch(result.nano_gems);
                }
                // onGetAnswer is invoked without a null check, so callers must pass one.
                onGetAnswer.Invoke(result);
            });
        }

        public void SaveStartTime()
        {
            _beginBuildTime = DateTime.Now;
        }
    }
}
