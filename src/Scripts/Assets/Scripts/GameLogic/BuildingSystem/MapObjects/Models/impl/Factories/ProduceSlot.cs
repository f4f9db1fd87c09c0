/*
 * Tracks one factory production slot: the item being made, the total and remaining seconds, its
 * boost crystal and its unlock price. StartProduceGood or ResumeProduceGood arms a timer whose
 * ticks update CurrentProducingTime and whose end fires the finish signal. SkipTimer,
 * AddTimeToProduce and RefreshTimerTimeout cancel or rearm that same timer. The first tick after
 * each arming fires OnStartProduceGood, and finishing clears that flag so the next run announces
 * its start again.
 */
using strange.extensions.signal.impl;
using AllaVex.GameLogic.Crystals.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using Assets.LanraRa.UtilitesEngine;
using Newtonsoft.Json;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories
{
    public class ProduceSlot : AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories.IProduceSlot
    {
        public ProduceSlot()
        {
            BoostColor = ECrystallColor.UNDEFINED;
            IsUnlocked = true;
        }

        private bool _timerStarted;

        private bool _isWaitingResponse;

        private Signal<ECrystallColor> _onBoostActivate = new Signal<ECrystallColor>();
        private Signal _onStartProduceGood = new Signal ();
        private Signal<IProduceSlot, IProducingItemData> _onFinishProduceGood = new Signal<IProduceSlot, IProducingItemData>();

        private Signal _onPayedOperationNotActualSugnal = new Signal();

        private int _unlockPremiumPrice;

        [Inject] public LanraRa.UtilitesEngine.ITimerManager jTimerManager { get; set; }
        [Inject] public IHardTutorial jHardTutorial { get; set; }
        [Inject] public LanraRa.UtilitesEngine.CustomDebugging.Models.api.IDebug Debug { get; set; }

        private ITimer _timer;

        public bool IsWaitingResponse
        {
            get
            {
                return this._isWaitingResponse;
            }
            set
            {
                this._isWaitingResponse = value;
                Debug.Log("IsWaitingResponse=" + value, false);
            }
        }

        public bool IsUnlocked { get; set; }

        /// <summary>
        /// Reads as 0 until the hard tutorial is completed, whatever value was stored.
        /// </summary>
        public int UnlockPremiumPrice
        {
            get
            {
                if (jHardTutorial.IsTutorialCompleted == false)
                {
                    return 0;
                }
                return _unlockPremiumPrice;
            }
            set { _unlockPremiumPrice = value; }
        }

        public bool IsFinishedProduce
        {
            // A slot with Id 0 never counts as finished, even with no time left and an item set.
            get { return CurrentProducingTime <= 0 && ItemDataIsProducing != null && Id != 0; }
        }

        public Signal<ECrystallColor> OnBoostActivate
        {
            get { return _onBoostActivate; }
        }

        [JsonProperty("time_left")]
        public float CurrentProducingTime { get; set; }

        public float TimeToProduce { get; protected set; }

        [JsonProperty("producing_item")]
        public IProducingItemData ItemDataIsProducing { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("slot_id")]
        public Id<IProduceSlot> SlotId { get; set; }

        public Signal<IProduceSlot, IProducingItemData> OnFinishProduceGood
        {
            get { return _onFinishProduceGood; }
        }

        public bool IsBoosted
        {
            // Both NONE and UNDEFINED mean no boost; the constructor starts at UNDEFINED and
            // ClearSlot sets NONE.
            get { return BoostColor != ECrystallColor.NONE && BoostColor != ECrystallColor.UNDEFINED; }
        }


        [JsonProperty("boost_crystal")]
        public ECrystallColor BoostColor { get; set; }

        public Signal OnStartProduceGood
        {
            get { return _onStartProduceGood; }
        }

        public Signal OnPayedOperationNotActual
        {
            get { return _onPayedOperationNotActualSugnal; }
        }

        public void StartProduceGood(IProducingItemData itemData, float timeToProduce, int oneProductTime)
        {
            this.ItemDataIsProducing = itemData;
            this.TimeToProduce = timeToProduce;
            this.Debug.Log("Local evaluated time to produce: " + TimeToProduce, true);
            _timer = jTimerManager.SetTimeout(timeToProduce, 0.5f, OnFinishProduce, OnProduceTick, true);
        }

        public bool ResumeProduceGood()
        {
            // The saved remaining time becomes the whole duration, so ticks count down from it;
            // nothing is armed and false is returned when no time is left or no item is set.
            TimeToProduce = CurrentProducingTime;
            if (CurrentProducingTime > 0 && ItemDataIsProducing != null)
            {
                _timer = jTimerManager.SetTimeout(CurrentProducingTime, 0.5f, OnFinishProduce, OnProduceTick, true);
                return true;
            }
            return false;
        }

        public void SetBoost(ECrystallColor color)
        {
            BoostColor = color;
            OnBoostActivate.Dispatch(color);
        }

        public virtual void ClearSlot()
        {
            // Only the boost and the remaining time are reset; the item, the Id and any running
            // timer are left as they are.
            BoostColor = ECrystallColor.NONE;
            CurrentProducingTime = 0;
        }

        protected void OnFinishProduce()
        {
            _timerStarted = false;
            this.CurrentProducingTime = 0;
            OnFinishProduceGood.Dispatch(this, ItemDataIsProducing);

            // Listeners waiting on a paid operation are told it no longer applies, then its
            // once-listeners are removed.
            if (this._onPayedOperationNotActualSugnal != null)
            {
                this._onPayedOperationNotActualSugnal.Dispatch();
                this._onPayedOperationNotActualSugnal.RemoveAllOnceListeners();
            }
        }

        public void RefreshTimerTimeout()
        {
            if (_timer == null)
            {
                return;
            }

            // Rescales the total down to the remaining time: with TimeToProduce 60 and
            // CurrentProducingTime 15, p is 25 and the new TimeToProduce is 0.6 * 25 = 15, so the
            // rearmed timer and later ticks both run from the remaining 15 seconds.
            float p = (CurrentProducingTime * 100) / TimeToProduce;
            this.TimeToProduce = (TimeToProduce / 100) * p;
            
            _timer.CancelTimeout();
            _timer = jTimerManager.SetTimeout(CurrentProducingTime, 0.5f, OnFinishProduce, OnProduceTick, true);
        }

        public void SkipTimer()
        {
            // Does nothing without an armed timer; otherwise the timer is cancelled and the finish
            // path runs at once.
            if (_timer == null)
            {
                return;
            }
            _timer.CancelTimeout();
            OnFinishProduce();
        }

        public void AddTimeToProduce(float totalTimeToProduce)
        {
            if (_timer == null)
            {
                return;
            }

            // Shifts the remaining time by the change in total: total 60, remaining 40 and new
            // total 80 give toAdd -20 and remaining 60, and the refresh then rearms the timer for
            // 60.
            float toAdd = TimeToProduce - totalTimeToProduce;
            CurrentProducingTime -= toAdd;
            TimeToProduce = totalTimeToProduce;

            RefreshTimerTimeout();
        }

        protected void OnProduceTick(float time)
        {
            // The tick argument is treated as time elapsed since arming, so the remaining time is
            // the current total minus it.
            CurrentProducingTime = TimeToProduce - time;

            if (_timerStarted == false)
            {
                OnStartProduceGood.Dispatch();
                _timerStarted = true;
            }
        }

        public void MakeFirstFakeTick()
        {
            // A tick at zero elapsed sets the remaining time to the full total and fires the start
            // signal if it has not fired yet.
            this.OnProduceTick(0f);
        }
    }
}
