/*
 * A pooled world-space bar that follows a map object under construction and shows its remaining
 * time, a completion fill and, when turned on, a paid skip button. StartTiming points the
 * MapObjectLooker at the target and stores it as Target. From then on Update calls UpdateView
 * every frame, which rewrites the time label and fill only when the model's construction time
 * changes. When the button is on, UpdateView also pushes the skip price to the button and to
 * jSignalOnSkipPriceChanged, but only when the price differs from the cached one. OnSpeedUp opens
 * a purchase popup holding a signal that ConstructionFinished dispatches if the popup is still
 * pending. OnPop and OnPush enable the bar for a use and reset it between uses.
 */
using AllaVex.Engine.UI.Components;

namespace AllaVex.Engine.UI.Views.WorldSpaceUI
{
    using System;
    using Assets.LanraRa.Utilities;
    using Assets.LanraRa.Utilities.Pulls;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using Assets.Scripts.Engine.UI.Views.Popups;
    using Assets.Scripts.Engine.UI.Views.Popups.Settings;
    using GameLogic.BuildingSystem.CityMap.Controllers;
    using GameLogic.BuildingSystem.CityMap.Models.Api;
    using GameLogic.BuildingSystem.MapObjects.Models.api;
    using GameLogic.PlayerProfile.Models.Api;
    using strange.extensions.signal.impl;
    using Assets.LanraRa.UI.Core.Signals;
    using UnityEngine;
    using UnityEngine.UI;
    using Random = UnityEngine.Random;

    [RequireComponent(typeof(MapObjectLooker))]
    public class ConstractionProgressBar : Assets.LanraRa.UI.Core.Views.UIPanelView, IPullableObject, ICloneable
    {
        [SerializeField] 
        private GameObject _sliderGameObject;

        public HorizontalProgressBar FillArea;
        public TMPro.TextMeshProUGUI TimeLabel;
        [SerializeField]
        public PriceButton SpeedUpButton;
        [SerializeField] 
        public Image TimerIcon;

        public MapObjectView Target { get; protected set; }

        /// <summary>
        /// Set only by TurnSpeedUpButton; while false, UpdateView stops after the time refresh and
        /// never touches the price.
        /// </summary>
        private bool _isShowButtonEnabled;

        /// <summary>
        /// Last construction time shown; the label and fill are rewritten only when the model's
        /// CurrentConstructTime differs from this value.
        /// </summary>
        private int _cachedTimeInt;
        /// <summary>
        /// -1 means no price has been shown yet. Show resets it, so a price of 50 before and after
        /// a hide/show is still sent to the button and dispatched again on the next refresh.
        /// </summary>
        private int _cachedPrice = -1;

        [SerializeField]
        private TMPro.TextMeshProUGUI BuildNameLabel;

        #region DependencyInjection

        [Inject]
        public IPopupManager jPopupManager { get; set; }

        [Inject]
        public virtual IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public SignalOnFastFinishButtonActivated jSignalOnFastFinishButtonActivated { get; set; }

        [Inject]
        public SignalOnSkipPriceChanged jSignalOnSkipPriceChanged { get; set; }
        
        #endregion

        /// <summary>
        /// The looker is pointed before Target is set, and UpdateView runs at once so values appear
        /// before the next Update.
        /// </summary>
        public virtual void StartTiming(MapObjectView target, string title = "")
        {
            CacheMonobehavior.GetCacheComponent<MapObjectLooker>().Target = target;

            var targetInhuiringRisesResources = target.MapObjectModel as IHeadQuarter;

            // The pivot changes only for a headquarters whose TargetSector value is 3 and which is
            // upgrading; otherwise the looker keeps whatever pivot it already had.
            bool iSHQContructing = targetInhuiringRisesResources != null && targetInhuiringRisesResources.TargetSector.Value == 3;

            if (iSHQContructing && targetInhuiringRisesResources.IsUpgradingNow)
            {
                CacheMonobehavior.GetCacheComponent<MapObjectLooker>().Pivot = MapObjectLooker.PivotModes.TopMiddleRight;
            }
            
            Target = target;
            UpdateView();
        }
        
        protected virtual void Update()
        {
            UpdateView();
        }

        /// <summary>
        /// Returns early with no target, which is the state after OnPush until the next
        /// StartTiming.
        /// </summary>
        protected virtual void UpdateView()
        {
            if (Target == null)
            {
                return;
            }

            // Resolved from the global injection binder on every call rather than injected.
            var constructionController = AllaVexGameContext.InjectionBinder.GetInstance<IConstructionController>();
            // The bar is hidden while build mode or road-building mode is on.
            SetProgressBarVisability(!(constructionController.IsBuildModeEnabled || constructionController.IsRoadBuildingMode));

            if (_cachedTimeInt != Target.MapObjectModel.CurrentConstructTime)
            {
                _cachedTimeInt = Target.MapObjectModel.CurrentConstructTime;
                this.TimeLabel.text = UiUtilities.GetFormattedTimeFromSeconds(_cachedTimeInt);
                this.FillArea.FillAmount = Target.MapObjectModel.BuildingPercentComplete;
            }

            if (!_isShowButtonEnabled)
            {
                return;
            }

            var target = this.Target.MapObjectModel as IMapBuilding;

            if (target == null)
            {
                return;
            }

            // Example: with the cache at 50 and CurrentSkipPrice still 50, nothing is sent. When
            // the price drops to 40, the button shows 40 and 40 is dispatched once.
            if (_cachedPrice == target.CurrentSkipPrice)
            {
                return;
            }

            _cachedPrice = target.CurrentSkipPrice;
            this.SpeedUpButton.Price = _cachedPrice;

            jSignalOnSkipPriceChanged.Dispatch(_cachedPrice);
        }

        /// <summary>
        /// Toggles the slider and time visuals together. Hiding also turns the speed-up button off,
        /// but showing does not turn it back on.
        /// </summary>
        private void SetProgressBarVisability(bool status)
        {  
            _sliderGameObject.SetActive(status);     
            this.FillArea.enabled = status;
            this.TimeLabel.enabled = status;
            this.TimerIcon.enabled = status;
 
            if (!status)
            {
                this.TurnSpeedUpButton(false);
            }
        }

        /// <summary>
        /// The price cache is reset on every call, but OnShown is dispatched only when the bar goes
        /// from hidden to shown.
        /// </summary>
        public override void Show()
        {
            _cachedPrice = -1;

            if (!Visible)
            {
                this.Visible = true;
                this.CachedGameObject.SetActive(true);
                this.OnShown.Dispatch(this);
            }

        }

        /// <summary>
        /// With no SpeedUpButton assigned nothing changes, including _isShowButtonEnabled. Enabling
        /// moves the bar to the last sibling, so it is drawn over its siblings. It then announces
        /// the target and, for a building, fills the price and the upper-cased name.
        /// </summary>
        public void TurnSpeedUpButton(bool enable)
        {
            if (SpeedUpButton == null)
            {
                return;
            }

            this.SpeedUpButton.gameObject.SetActive(enable);

            this.BuildNameLabel.enabled = enable;

            _isShowButtonEnabled = enable;

            if (!enable)
            {
                return;
            }

            this.transform.SetAsLastSibling();
            jSignalOnFastFinishButtonActivated.Dispatch(Target);

            var building = this.Target.MapObjectModel as IMapBuilding;

            if (building != null)
            {
                SpeedUpButton.Price = building.CurrentSkipPrice;
                BuildNameLabel.text = Target.MapObjectModel.Name.ToUpper();
            }
        }

        /// <summary>
        /// Non-null only while a purchase popup opened by OnSpeedUp is pending.
        /// </summary>
        private Signal OnPayedOperationNotActual;

        /// <summary>
        /// Example: with 30 hard currency and a skip price of 50, the not-enough-money popup is
        /// shown with a shortfall of 20. With 50 or more, the purchase popup opens instead.
        /// </summary>
        public void OnSpeedUp()
        {
            var building = this.Target.MapObjectModel as IMapBuilding;

            if (jPlayerProfile.PlayerResources.HardCurrency >= building.CurrentSkipPrice)
            {
                OnPayedOperationNotActual = new Signal();

                jPopupManager.Show(
                    new PurchaseByPremiumPopupSettings( building.CurrentSkipPrice,OnPayedOperationNotActual),
                    result =>
                    {
                        // Only an Ok result skips the building. In every case the signal's
                        // once-listeners are removed and the field is cleared.
                        if (result == PopupResult.Ok)
                        {
                            building.SkipBuilding();
                        }


                        if (OnPayedOperationNotActual != null)
                        {
                            OnPayedOperationNotActual.RemoveAllOnceListeners();
                            OnPayedOperationNotActual = null;
                        }
                    });
            }
            else
            {
                jPopupManager.Show(new NotEnoughMoneyPopupSettings(
                    GameLogic.BuildingSystem.MapObjects.Models.api.PriceType.OnlyHard,
                    building.CurrentSkipPrice - jPlayerProfile.PlayerResources.HardCurrency));
            }
        }

        /// <summary>
        /// Turning the button off here also clears _isShowButtonEnabled for the next use.
        /// </summary>
        public override void Hide()
        {
            if (Visible)
            {
                this.Visible = false;
                this.CachedGameObject.SetActive(false);
                this.OnHide.Dispatch(this);

                this.TurnSpeedUpButton(false);
            }
        }

        /// <summary>
        /// Dispatches and clears the pending purchase signal, if one exists.
        /// </summary>
        public void ConstructionFinished()
        {
            if (OnPayedOperationNotActual != null)
            {
                OnPayedOperationNotActual.Dispatch();
                OnPayedOperationNotActual = null;
            }
        }

        public object Clone()
        {
            return Instantiate(this);
        }

        public IObjectsPull pullSource { get; set; }

        public void OnPop()
        {
            this.enabled = true;
            CacheMonobehavior.GetCacheComponent<MapObjectLooker>().enabled = true;
        }

        public void OnPush()
        {
            this.enabled = false;
            var looker = CacheMonobehavior.GetCacheComponent<MapObjectLooker>();
            looker.Target = null;
            looker.enabled = false;
            // Clearing Target makes UpdateView return early while the bar is in the pool.
            Target = null;
            Hide();
        }

        /// <summary>
        /// Without a pool source the object is simply left as it is.
        /// </summary>
        public void FreeObject()
        {
            if (this.pullSource != null) this.pullSource.PushInstance(this);
        }

        public void DestroyObject()
        {
            Destroy(gameObject);
        }
    }
}
