/*
 * Drives a prize wheel with one free spin per 24 hours and paid spins in hard currency. A spin
 * click locks both buttons and sets _isSpinning, so Update turns the board at a curve-shaped
 * speed. After the start and spinning times a coroutine asks the server for the result; the
 * callback stores it in the profile as unclaimed and calls StopSpinning to compute a landing
 * angle. Update then eases the board onto that item, and ShowCasinoReward grants a spin back or
 * shows the reward popup. OnRewardClaimed then clears the stored result, reloads the casino data
 * and resets the view.
 */
using System;
using System.Collections;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Casino.Model;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using AllaVex.GameLogic.PlayerProfile.Models.Api;

namespace AllaVex.Engine.UI.Views.Casino
{
    public class CasinoPanelView : UIPanelView
    {
        private const string IsWaitingAnimationTrigger = "IsWaiting";
        private const string IsSpinningAnimationTrigger = "IsSpinning";

        [SerializeField] private TextMeshProUGUI _arrowTitle;
        [SerializeField] private GameObject _timer;
        [SerializeField] private TextMeshProUGUI _timerText;
        [SerializeField] private Button _freeSpinButton;
        [SerializeField] private Button _premiumSpinButton;
        [SerializeField] private TextMeshProUGUI _premiumSpinCostText;
        [SerializeField] private List<Image> _items;
        [SerializeField] private Transform _spinBoard;
        /// <summary>
        /// Full board speed in degrees per second; 720 is two turns per second.
        /// </summary>
        [SerializeField, Range(0f, 1080f), Tooltip("Speed in angles")]
        private float _spinSpeed = 720f;
        [SerializeField] private AnimationCurve _spinStartingCurve;
        [SerializeField, Range(0f, 10f)] private float _spinStartingTime = 1f;
        [SerializeField, Range(0f, 10f)] private float _spinningTime = 1f;
        [SerializeField] private AnimationCurve _spinStoppingCurve;
        [SerializeField, Range(0f, 10f)] private float _spinStoppingTime = 1f;
        /// <summary>
        /// Bounds and multiplier that SetAnimationSpeed applies to a speed given in turns per
        /// second.
        /// </summary>
        [SerializeField, Range(1f, 10f)] private float _minAnimationSpeed = 1f;
        [SerializeField, Range(1f, 10f)] private float _maxAnimationSpeed = 10f;
        [SerializeField, Range(1f, 10f)] private float _animationSpeedFactor = 2f;
        [SerializeField] private GameObject _jackpotBar;
        [SerializeField] private TextMeshProUGUI _jackpotAmountText;
        [SerializeField] private Animator _arrowAnimator;
        [SerializeField] private Animator _lightsAnimator;

        /// <summary>
        /// Seconds until the next free spin; zero or below means a free spin is available.
        /// </summary>
        private long _freeSpinTimeLeft;
        private bool HasFreeSpin => _freeSpinTimeLeft <= 0;
        private bool _isFreeSpin;
        private bool _isSpinning;
        private bool _isStopping;

        private float _startAngle;
        private float _destinationAngle;
        private int _stopItemType;
        private float _elapsedSpinningTime;
        private float _targetStoppingTime;

        public Button FreeSpinButton => _freeSpinButton;

        #region Inject

        [Inject]
        public IUserCasino jUserCasino { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject]
        public IServerTime jServerTime { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }

        [Inject]
        public IPopupManager jPopupManager { get; set; }

        #endregion

        [Inject]
        public SignalOnFreeSpinCompleted jSignalOnFreeSpinCompleted { get; set; }

        #region MonoBehaviour

        protected override void Awake()
        {
            base.Awake();

            _freeSpinButton.onClick.AddListener(OnFreeSpinButtonClick);
            _premiumSpinButton.onClick.AddListener(OnPremiumSpinButtonClick);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _freeSpinButton.onClick.RemoveListener(OnFreeSpinButtonClick);
            _premiumSpinButton.onClick.RemoveListener(OnPremiumSpinButtonClick);
        }

        /// <summary>
        /// UpdateCasino must run first: it clears the spin flags and _stopItemType, which
        /// CheckForUnclaimedReward then sets again if a reward is pending.
        /// </summary>
        public override void Show()
        {
            base.Show();

            UpdateCasino();
            CheckForUnclaimedReward();
        }

        public override void Hide()
        {
            // Closing is refused while the board moves, so the panel stays open until the board
            // has landed and the reward step has started.
            if (_isSpinning || _isStopping)
            {
                return;
            }
            
            base.Hide();
        }

        private void Update()
        {
            // Counted down only while time is left; reaching zero shows on the buttons and arrow
            // at the next UpdateCasino.
            if (_freeSpinTimeLeft > 0)
            {
                UpdateTimer();
            }

            if (_isSpinning)
            {
                UpdateSpinning();
            }

            if (_isStopping)
            {
                UpdateStopping();
            }
        }

        #endregion

        private void UpdateSpinning()
        {
            // t reaches 1 after _spinStartingTime seconds and keeps growing while the server
            // result is awaited; beyond the curve's keys its wrap mode decides the value.
            var t = _elapsedSpinningTime / _spinStartingTime;

            if (_spinStartingCurve.length > 0)
            {
                // With _spinSpeed 720 and a curve value of 0.5, the board turns 360 degrees per
                // second and the animators get 1 turn per second before the factor is applied.
                var speed = _spinStartingCurve.Evaluate(t) * _spinSpeed;
                _spinBoard.Rotate(Vector3.forward, speed * Time.deltaTime);
                SetAnimationSpeed(speed / 360f);
            }
            else
            {
                _spinBoard.Rotate(Vector3.forward, _spinSpeed * Time.deltaTime);
                SetAnimationSpeed(_spinSpeed / 360f);
            }

            _elapsedSpinningTime += Time.deltaTime;
        }

        private void UpdateStopping()
        {
            // t is the share of the stopping time used; Mathf.Lerp clamps it to 0..1, so the
            // linear branch lands exactly on _destinationAngle on the finishing frame.
            var t = _elapsedSpinningTime / _targetStoppingTime;

            if (_spinStoppingCurve.length > 0)
            {
                var curvePoint = _spinStoppingCurve.Evaluate(t);
                var angle = Mathf.Lerp(_startAngle, _destinationAngle, curvePoint);
                _spinBoard.localRotation = Quaternion.Euler(0, 0, angle);
            }
            else
            {
                var angle = Mathf.Lerp(_startAngle, _destinationAngle, t);
                _spinBoard.localRotation = Quaternion.Euler(0, 0, angle);
            }

            // Animator speed falls linearly from full spin speed toward zero as t nears 1, and
            // SetAnimationSpeed clamps it up to _minAnimationSpeed.
            var speed = (_spinSpeed / 360f) * (1f - t);
            SetAnimationSpeed(speed);

            // The rotation for this frame is set before the check; ShowCasinoReward clears
            // _isStopping, so the reward step runs once.
            if (_elapsedSpinningTime >= _targetStoppingTime)
            {
                ShowCasinoReward();
            }

            _elapsedSpinningTime += Time.deltaTime;
        }

        private void UpdateCasino()
        {
            _freeSpinTimeLeft = -1;
            _isFreeSpin = false;
            _isSpinning = false;
            _isStopping = false;
            _stopItemType = -1;

            UpdateTimer();
            UpdateArrow();
            UpdateItems();
            UpdateButtons();
            UpdateAnimation();
            
            SetAnimationSpeed(1f);
        }

        private void UpdateTimer()
        {
            // Example: if the last free spin was 3600 s ago, timeLeft is 86400 - 3600 = 82800 s; a
            // stored last time of 0 gives a large negative value, which counts as a free spin.
            var freeSpinPeriod = TimeSpan.FromHours(24);
            var timeFromLastSpin = TimeSpan.FromSeconds(jServerTime.CurrentUTC - jPlayerProfile.CasinoLastFreeSpinTime);
            var timeLeft = (long)(freeSpinPeriod.TotalSeconds - timeFromLastSpin.TotalSeconds);
            if (_freeSpinTimeLeft == timeLeft)
                return;

            _freeSpinTimeLeft = timeLeft;

            if (!HasFreeSpin)
            {
                _timerText.text = UiUtilities.GetFormattedTimeFromSeconds_H_M_S(_freeSpinTimeLeft);
            }
        }

        private void UpdateArrow()
        {
            // The prize label shows whenever a spin is available, running or has a result; only a
            // running cooldown shows the next-spin label with the timer.
            var hasPrize = HasFreeSpin || _isSpinning || _isStopping || _stopItemType > -1;
            if (hasPrize)
            {
                _arrowTitle.text = Singleton<LocalizationMLS>.Instance.GetText("CASINO_PANEL_ARROW_YOUR_PRIZE", false);
                _timer.gameObject.SetActive(false);
            }
            else
            {
                _arrowTitle.text = Singleton<LocalizationMLS>.Instance.GetText("CASINO_PANEL_ARROW_NEXT_SPIN", false);
                _timer.gameObject.SetActive(true);
            }
        }

        private void UpdateAnimation()
        {
            if (_isSpinning || _isStopping)
            {
                _arrowAnimator.SetTrigger(IsSpinningAnimationTrigger);
                _lightsAnimator.SetTrigger(IsSpinningAnimationTrigger);
            }
            else
            {
                _arrowAnimator.SetTrigger(IsWaitingAnimationTrigger);
                _lightsAnimator.SetTrigger(IsWaitingAnimationTrigger);
            }
        }

        /// <summary>
        /// Example: 720 degrees per second is 2 turns per second; times _animationSpeedFactor 2
        /// this gives 4, which lies inside the default 1..10 range.
        /// </summary>
        private void SetAnimationSpeed(float speed)
        {
            speed = Mathf.Clamp(speed * _animationSpeedFactor, _minAnimationSpeed, _maxAnimationSpeed);
            _arrowAnimator.speed = speed;
            _lightsAnimator.speed = speed;
        }

        private void UpdateItems()
        {
            // Slots are addressed by award.Type, so each product award's type must be a valid
            // index into _items; award types not listed keep their scene sprite.
            for (var i = 0; i < jUserCasino.Awards.Count; i++)
            {
                var award = jUserCasino.Awards[i];

                switch (award.AwardType)
                {
                    case CasinoAwardType.WarehouseProduct:
                    case CasinoAwardType.BlueprintOrPickaxe:
                    case CasinoAwardType.ProductFirstLevel:
                    case CasinoAwardType.ProductSecondLevel:
                    case CasinoAwardType.ProductThirdLevel:
                        _items[award.Type].sprite = jProductTextureContainer.GetProductSprite(award.ProductId);
                        break;
                    case CasinoAwardType.Jackpot:
                        _jackpotAmountText.text = award.Count.ToString();
                        break;
                }
            }
        }

        private void UpdateButtons()
        {
            _premiumSpinCostText.text = jUserCasino.PremiumSpinCost.ToString();

            if (HasFreeSpin)
            {
                _freeSpinButton.gameObject.SetActive(true);
                _premiumSpinButton.gameObject.SetActive(false);
            }
            else
            {
                _freeSpinButton.gameObject.SetActive(false);
                _premiumSpinButton.gameObject.SetActive(true);
            }
        }

        private void LockButtons()
        {
            _freeSpinButton.interactable = false;
            _premiumSpinButton.interactable = false;
        }

        private void UnlockButtons()
        {
            _freeSpinButton.interactable = true;
            _premiumSpinButton.interactable = true;
        }

        private void CheckForUnclaimedReward()
        {
            // A type above -1 is a result saved by OnSpinRouletteSuccess and not yet cleared by
            // OnRewardClaimed, so the board goes straight to stopping on that item. _isFreeSpin is
            // false after UpdateCasino, so this replay leaves the cooldown unchanged.
            if (jPlayerProfile.CasinoUnclaimedRewardType > -1)
            {
                LockButtons();
                StopSpinning(jPlayerProfile.CasinoUnclaimedRewardType);
                UpdateArrow();
                UpdateAnimation();
            }
        }

        private void OnFreeSpinButtonClick()
        {
            _isFreeSpin = true;
            SpinRoulette();
        }

        private void OnPremiumSpinButtonClick()
        {
            _isFreeSpin = false;

            // Otherwise the popup receives the shortfall: a cost of 50 with 30 held passes 20.
            if (jPlayerProfile.PlayerResources.HardCurrency >= jUserCasino.PremiumSpinCost)
             {
                 jPopupManager.Show(new PurchaseByPremiumPopupSettings(jUserCasino.PremiumSpinCost, null),
                     OnPurchaseByPremiumPopupCallback);
             }
             else
             {
                 jPopupManager.Show(
                     new NotEnoughMoneyPopupSettings(PriceType.OnlyHard,
                         jUserCasino.PremiumSpinCost - jPlayerProfile.PlayerResources.HardCurrency),
                     OnNotEnoughMoneyPopupCallback);
             }
        }

        private void OnPurchaseByPremiumPopupCallback(PopupResult popupResult)
        {
            if (popupResult != PopupResult.Ok)
            {
                return;
            }

            // Reached only on Ok; _isFreeSpin was already cleared in the click handler, so this
            // spin leaves the free-spin cooldown alone.
            jPlayerProfile.PlayerResources.BuyHardCurrency(jUserCasino.PremiumSpinCost);

            SpinRoulette();
        }

        private void OnNotEnoughMoneyPopupCallback(PopupResult popupResult)
        {
            if (popupResult != PopupResult.Ok)
            {
                return;
            }

            Hide();
        }

        private void SpinRoulette()
        {
            LockButtons();
            StartSpinning();
        }

        private void StartSpinning()
        {
            _isSpinning = true;
            _isStopping = false;
            _elapsedSpinningTime = 0f;

            UpdateArrow();
            UpdateAnimation();

            // The server is asked only after the start and full-speed times, so the board spins at
            // least that long and keeps spinning until the callback arrives.
            StartCoroutine(DelaySpinCasinoRoulette(_spinStartingTime + _spinningTime));
        }

        private IEnumerator DelaySpinCasinoRoulette(float time)
        {
            yield return new WaitForSeconds(time);
            jServerCommunicator.SpinCasinoRoulette(OnSpinRouletteSuccess);
        }

        private void OnSpinRouletteSuccess(int type)
        {
            // The result is saved as unclaimed before the board stops, so CheckForUnclaimedReward
            // can replay it if the panel is shown again before claiming.
            jPlayerProfile.SetCasinoUnclaimedRewardType(type);
            StopSpinning(type);
        }

        private void StopSpinning(int type)
        {
            _stopItemType = type;
            _isSpinning = false;
            _isStopping = true;
            _elapsedSpinningTime = 0f;

            var stopItem = _items[type];

            _startAngle = _spinBoard.transform.localRotation.eulerAngles.z;
            // 360 minus the item's local angle makes the two angles sum to a multiple of 360,
            // bringing the item to the board's unrotated direction; whole extra turns keep the
            // board moving forward while it slows.
            _destinationAngle = 360f - stopItem.transform.localRotation.eulerAngles.z;
            // Example: _spinSpeed 720 and _spinStoppingTime 1 give ceil(1) = 1 extra turn, so an
            // item at 90 degrees gives 270 + 360 = 630; from 100 degrees the stop takes 1 + 530 /
            // 720, about 1.74 s.
            _destinationAngle += 360 * Mathf.CeilToInt(_spinSpeed * 0.5f / 360f * _spinStoppingTime);
            _targetStoppingTime = _spinStoppingTime + (_destinationAngle - _startAngle) / _spinSpeed;
        }

        private void ShowCasinoReward()
        {
            _isStopping = false;

            var award = jUserCasino.GetAward(_stopItemType);
            // One more spin resets the last free spin time to 0, which makes a free spin available
            // at once, and claims immediately without a popup.
            if (award.AwardType == CasinoAwardType.OneMoreSpin)
            {
                jPlayerProfile.SetCasinoLastFreeSpinTime(0);
                OnRewardClaimed(PopupResult.Ok);
                return;
            }

            // Only a free spin starts the 24-hour cooldown from now; premium spins leave it
            // untouched.
            if (_isFreeSpin)
            {
                jPlayerProfile.SetCasinoLastFreeSpinTime(jServerTime.CurrentUTC);
                jSignalOnFreeSpinCompleted.Dispatch();
            }

            jPopupManager.Show(
                new CasinoRewardPopupSettings(award),
                OnRewardClaimed);
        }

        private void OnRewardClaimed(PopupResult popupResult)
        {
            // Clearing the stored type first keeps the next Show from replaying this reward; the
            // view is rebuilt and the buttons unlocked only once the reloaded data arrives,
            // whatever the popup result was.
            jPlayerProfile.SetCasinoUnclaimedRewardType(-1);
            jServerCommunicator.LoadUserCasino(data =>
            {
                jUserCasino.SetData(data);
                UpdateCasino();
                UnlockButtons();
            });
        }
    }
}
