/*
 * Defers refreshing HUD resource counters so they change when a fly-to-HUD animation ends, not at
 * the moment the resource changes. A resource change starts a short wait coroutine for its type,
 * and when that wait expires the counter is refreshed through HudView. When a fly animation starts
 * for a type, its pending wait is cancelled, or, if none is pending, the type is marked as in
 * progress. The stop signal then clears the mark and refreshes the counter itself. waitCoroutines
 * and animationsInProgress hold this per-type state between the two paths. In friend mode no waits
 * are scheduled.
 */
using System;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Controllers;
using AllaVex.GameLogic.Utilities;
using strange.extensions.command.impl;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;

using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.Engine.UI.UIAnimations;
using System.Collections.Generic;
using System.Collections;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    /// <summary>
    /// Controls HUD counters animations
    /// </summary>
    public class HudCountersAnimationView : View
    {
        /// <summary>
        /// Counter display whose Update methods perform every refresh triggered here.
        /// </summary>
        [SerializeField]
        private HudView _hudPanelView;

        [SerializeField]
        private List<AnimationHudDepend> _animationHudDepend;

        /// <summary>
        /// At most one pending wait coroutine per destination type; an entry exists only while its
        /// wait is pending.
        /// </summary>
        private Dictionary<FlyDestinationType, Coroutine> waitCoroutines = new Dictionary<FlyDestinationType, Coroutine>();
        /// <summary>
        /// Types whose fly animation started while no wait was pending. While a type is listed,
        /// resource changes for it schedule nothing, and only the stop signal refreshes its
        /// counter.
        /// </summary>
        private List<FlyDestinationType> animationsInProgress = new List<FlyDestinationType>();

        [Inject]
        public IGameManager jGameManager { get; set; }
               
        #region Inject

        [Inject]
        public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

        [Inject]
        public StartUIObjectOverlayAnimationSignal jStartUIObjectOverlayAnimationSignal { get; set; }

        [Inject]
        public StartUIObjectOverlayFreeDestinationAnimationSignal jStartUIObjectOverlayFreeDestinationAnimationSignal { get; set; }

        [Inject]
        public StartSpendedProductsAnimationSignal jStartSpendedProductsAnimationSignal { get; set; }

        [Inject]
        public StopUIObjectAnimationSignal jStopUIObjectAnimationSignal { get; set; }

        [Inject]
        public SignalOnSoftCurrencyStateChanged jSignalOnSoftCurrencyStateChanged { get; set; }

        [Inject]
        public SignalOnHardCurrencyStateChanged jSignalOnHardCurrencyStateChanged { get; set; }

        [Inject]
        public SignalOnProductsStateChanged jSignalOnProductsStateChanged { get; set; }

        [Inject]
        public SignalOnNanoGemsStateChanged jSignalOnNanoGemsStateChanged { get; set; }

        [Inject]
        public SignalOnCityPopulationUpdated jSignalOnCityPopulationUpdated { get; set; }

        [Inject]
        public SignalOnMapObjectUpgradedOnMap jSignalOnMapObjectUpgradedOnMap { get; set; }

        [Inject]
        public FinishApplicationInitSignal jFinishApplicationInitSignal { get; set; }

        #endregion

        [PostConstruct]
        public void PostConstruct()
        {
            // Currency listeners are attached once, and only after application init finishes, so
            // currency changes during startup schedule no deferred refresh.
            jFinishApplicationInitSignal.AddOnce(() =>
            {
                jSignalOnSoftCurrencyStateChanged.AddListener(OnSoftCurrencyStateChanged);
                jSignalOnHardCurrencyStateChanged.AddListener(OnHardCurrencyStateChanged);
                jSignalOnNanoGemsStateChanged.AddListener(OnNanoGemsStateChanged);
            });

            // An upgraded map object schedules the same deferred warehouse refresh as a product
            // change.
            jSignalOnMapObjectUpgradedOnMap.AddListener(_ =>
            {
                UpdateWarehouseCapacityWithDelay();
            });
        }

        protected override void Awake()
        {
            // AddListeners reads injected signal properties, so it runs after base.Awake, and
            // those properties must already be set at this point.
            base.Awake();

            AddListeners();
        }

        private void AddListeners()
        {
            jStopUIObjectAnimationSignal.AddListener(OnStopUIObjectAnimationSignal);

            jSignalOnProductsStateChanged.AddListener(_ => { UpdateWarehouseCapacityWithDelay(); });            
            jSignalOnCityPopulationUpdated.AddListener(UpdateCityPopulationCounterWithDelay);

            jStartUIObjectAnimationSignal.AddListener(OnStartUIObjectAnimationSignal);
            jStartUIObjectOverlayAnimationSignal.AddListener(OnStartUIObjectOverlayAnimationSignal);
            jStartUIObjectOverlayFreeDestinationAnimationSignal.AddListener(OnFreeDestionationAnimationStart);
            jStartSpendedProductsAnimationSignal.AddListener(OnStartSpendedProductsAnimationSignal);
        }

        /// <summary>
        /// An existing wait is restarted rather than stacked, so repeated changes debounce. With a
        /// 0.3 s delay, changes at t=0 and t=0.2 refresh the counter once, at t=0.5. A type already
        /// in progress is skipped, leaving its refresh to the stop signal.
        /// </summary>
        private void WaitForAnimationStart(FlyDestinationType animationType, float timeDelay)
        {
            if (jGameManager.IsFriendMode)
                return;

            if (animationsInProgress.Contains(animationType))
                return;

            if (waitCoroutines.ContainsKey(animationType))
                StopWaitingForAnimationCoroutine(animationType);                

            waitCoroutines.Add(animationType, StartCoroutine(WaitAnimationEnumerator(animationType, timeDelay)));            
        }

        /// <summary>
        /// Ends a fly animation: clears the in-progress mark, drops any pending wait and refreshes
        /// the counter immediately. Spend refreshes warehouse capacity just as Warehouse does;
        /// Experience, Workers and other types refresh nothing here.
        /// </summary>
        private void OnStopUIObjectAnimationSignal(FlyDestinationType animationType)
        {
            animationsInProgress.Remove(animationType);
            StopWaitingForAnimationCoroutine(animationType);

            switch (animationType)
            {
                case FlyDestinationType.Warehouse:
                case FlyDestinationType.Spend:
                    _hudPanelView.UpdateWarehouseCapacity();
                    break;
                case FlyDestinationType.NanoGems:
                    _hudPanelView.UpdateNanoGemsCurrency();
                    break;
                case FlyDestinationType.PremiumCoins:
                    _hudPanelView.UpdateHardCurrency();
                    break;
                case FlyDestinationType.SoftCoins:
                    _hudPanelView.UpdateSoftCurrency();
                    break;
                case FlyDestinationType.Citizens:
                    _hudPanelView.UpdateCityPopulationCounter();
                    break;
            }
        }

        /// <summary>
        /// Waits timeDelay seconds of scaled game time, then refreshes one counter. Each type that
        /// WaitForAnimationStart is called with (Warehouse, SoftCoins, PremiumCoins, NanoGems,
        /// Citizens) has a case.
        /// </summary>
        private IEnumerator WaitAnimationEnumerator(FlyDestinationType animationType, float timeDelay)
        {
            yield return new WaitForSeconds(timeDelay);

            // Removes this wait's entry before refreshing, so the type no longer counts as pending
            // and a later change can schedule a new wait.
            StopWaitingForAnimationCoroutine(animationType);

            switch (animationType)
            {
                case FlyDestinationType.Warehouse:
                    _hudPanelView.UpdateWarehouseCapacity();
                    break;
                case FlyDestinationType.SoftCoins:
                    _hudPanelView.UpdateSoftCurrency();
                    break;
                case FlyDestinationType.PremiumCoins:
                    _hudPanelView.UpdateHardCurrency();
                    break;
                case FlyDestinationType.NanoGems:
                    _hudPanelView.UpdateNanoGemsCurrency();
                    break;
                case FlyDestinationType.Citizens:
                    _hudPanelView.UpdateCityPopulationCounter();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs when a fly animation starts; Experience is ignored. If a wait is pending, it is
        /// cancelled and the type is not marked, so a later change can still schedule a wait.
        /// Otherwise the type is added to animationsInProgress once and stays there until the stop
        /// signal removes it.
        /// </summary>
        private void StopAnimationCoroutine(FlyDestinationType animationType)
        {
            if (animationType == FlyDestinationType.Experience)
                return;

            if (waitCoroutines.ContainsKey(animationType))
                StopWaitingForAnimationCoroutine(animationType);
            else
            {
                if (animationsInProgress.Contains(animationType))
                    return;

                animationsInProgress.Add(animationType);
            }
        }

        /// <summary>
        /// Returns without effect when no wait exists for the type; the stop handler and the wait
        /// coroutine both call it unconditionally.
        /// </summary>
        private void StopWaitingForAnimationCoroutine(FlyDestinationType animationType)
        {
            if (!waitCoroutines.ContainsKey(animationType))
                return;

            // Stops the coroutine while its handle is still in the dictionary, then removes the
            // entry.
            StopCoroutine(waitCoroutines[animationType]);
            waitCoroutines.Remove(animationType);
        }

        /// <summary>
        /// Returns the DelayTime of the first _animationHudDepend entry for the type, or 0.3
        /// seconds when none matches. For example, an entry of Warehouse 0.5 gives 0.5, and a
        /// missing Citizens entry gives 0.3.
        /// </summary>
        private float GetTimeDelayForAnimationType(FlyDestinationType animationType)
        {
            var delayTime = 0.3f;

            for (var i = 0; i < _animationHudDepend.Count; i++)
            {
                if (_animationHudDepend[i].FlyDestinationType != animationType)
                    continue;

                delayTime = _animationHudDepend[i].DelayTime;
                break;
            }

            return delayTime;
        }
        

        #region Events Handlers

        private void OnStartUIObjectAnimationSignal(Vector3 vector3, FlyDestinationType flyDestinationType, Sprite arg3, string arg4)
        {
            StopAnimationCoroutine(flyDestinationType);
        }

        private void OnStartUIObjectOverlayAnimationSignal(Vector3 vector3, FlyDestinationType flyDestinationType, Sprite arg3, string arg4)
        {
            StopAnimationCoroutine(flyDestinationType);
        }

        /// <summary>
        /// A free-destination flight carries no destination type and is always handled as a
        /// warehouse flight.
        /// </summary>
        private void OnFreeDestionationAnimationStart(Vector3 vector3, RectTransform rectTransform, Sprite arg3, string arg4)
        {
            StopAnimationCoroutine(FlyDestinationType.Warehouse);
        }

        /// <summary>
        /// Spent-product flights are also handled as warehouse flights; the product amounts are not
        /// read.
        /// </summary>
        private void OnStartSpendedProductsAnimationSignal(Vector3 vector3, Dictionary<Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>, int> dictionary)
        {
            StopAnimationCoroutine(FlyDestinationType.Warehouse);
        }

        private void UpdateWarehouseCapacityWithDelay()
        {
            WaitForAnimationStart(FlyDestinationType.Warehouse, GetTimeDelayForAnimationType(FlyDestinationType.Warehouse));
        }

        /// <summary>
        /// The new amount is ignored; the counter is refreshed later through
        /// HudView.UpdateSoftCurrency.
        /// </summary>
        private void OnSoftCurrencyStateChanged(int value)
        {
            WaitForAnimationStart(FlyDestinationType.SoftCoins, GetTimeDelayForAnimationType(FlyDestinationType.SoftCoins));
        }

        private void OnHardCurrencyStateChanged(int value)
        {
            WaitForAnimationStart(FlyDestinationType.PremiumCoins, GetTimeDelayForAnimationType(FlyDestinationType.PremiumCoins));
        }

        private void OnNanoGemsStateChanged(int value)
        {
            WaitForAnimationStart(FlyDestinationType.NanoGems, GetTimeDelayForAnimationType(FlyDestinationType.NanoGems));
        }

        /// <summary>
        /// Population updates schedule a refresh of the Citizens counter only.
        /// </summary>
        private void UpdateCityPopulationCounterWithDelay()
        {
            WaitForAnimationStart(FlyDestinationType.Citizens, GetTimeDelayForAnimationType(FlyDestinationType.Citizens));
        }

        #endregion
    }
}
