/*
 * Shows a city hall's taxes, happiness, population and dwelling-upgrade capacity. Show(cityHall)
 * must come first, because it stores the hall that the labels and the upgrade button read. Show
 * also chooses between the upgrade button and the max-level placeholder, fills the panel, and
 * subscribes to tax updates while starting them, and Hide undoes both. Collecting taxes adds a
 * one-shot TaxesCollected listener that animates the coins and then removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Engine.UI.Views.UpgradePanel;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using Assets.LanraRa.UI.Core.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes
{
    public class CityHallTaxesView : UIPanelView
    {
        /// <summary>
        /// The first happiness column gets the minimum bound and the last column gets the maximum
        /// bound.
        /// </summary>
        private const int MinHappinessBoundValue = 0;
        private const int MaxHappinessBoundValue = 100;

        [SerializeField]
        private GameObject _happinessContainer;
        [SerializeField]
        private TextMeshProUGUI _taxPerHour;
        [SerializeField]
        private TextMeshProUGUI _taxesToCollect;
        [SerializeField]
        private TextMeshProUGUI _populationCount;
        [SerializeField]
        private Button _collectButton;
        /// <summary>
        /// Must hold at least one column, since UpdateHappinessData indexes both the first and the
        /// last entry.
        /// </summary>
        [SerializeField]
        private List<HappyColumn> _happinessColumns;
        [SerializeField]
        private Button _upgradeButton;
        [SerializeField]
        private GameObject _upgradeButtonMaxLvl;
        [SerializeField]
        private HorizontalProgressBar _dwellingUpgradesCapacitySlider;
        [SerializeField]
        private TextMeshProUGUI _dwellingUpgradesCapacityText;
        [SerializeField]
        private List<GameObject> _infoElements;
        [SerializeField]
        private LongPressEventTrigger _longPressUpgradeButtonDisabled;

        private ICityHall _cityHall;

        [Inject]
        public IMapObjectsGenerator jMapObjectsGenerator { get; set; }
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }
        [Inject]
        public ICityPopulation jCityPopulation { get; set; }
        [Inject]
        public IHappinessData jHappinessData { get; set; }
        [Inject]
        public IGameManager jGameManager { get; set; }
        [Inject]
        public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }
        [Inject]
        public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }
        [Inject]
        public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }

        public Button CollectButton { get { return _collectButton; } }

        protected override void Start()
        {
            base.Start();
            // Added once in Start. The trigger is enabled only when the hall cannot be upgraded,
            // so only the max-level placeholder reacts to a press.
            _longPressUpgradeButtonDisabled.onPointerDown.AddListener(OnPointerDownCallback);
        }

        public void Show(ICityHall cityHall)
        {
            HideInfoElements();

            _cityHall = cityHall;

            _happinessContainer.SetActive(true);

            // The hall counts as upgradable when the generator has the next level for its type.
            // For example, at level 3 it checks whether level 4 exists.
            var isUpgradableNow = jMapObjectsGenerator.IsObjectLevelExists(_cityHall.ObjectTypeID, _cityHall.Level + 1);

            _upgradeButton.gameObject.SetActive(isUpgradableNow);
            _upgradeButtonMaxLvl.SetActive(!isUpgradableNow);

            _longPressUpgradeButtonDisabled.enabled = !isUpgradableNow;

            base.Show();

            // UpdatePanel runs after base.Show and after _cityHall is set, because the labels read
            // _cityHall.LimitDwelling.
            UpdatePanel();

            // The listener is added before updates start, so the first coins update already
            // refreshes the label and button.
            jPlayerProfile.UserCity.CityTaxes.CoinsValueUpdated.AddListener(UpdatedButtonAndCoinsLabel);
            jPlayerProfile.UserCity.CityTaxes.StartUpdateCoinsValue();
        }

        public override void Hide()
        {
            base.Hide();

            jPlayerProfile.UserCity.CityTaxes.CoinsValueUpdated.RemoveListener(UpdatedButtonAndCoinsLabel);
            jPlayerProfile.UserCity.CityTaxes.StopUpdateCoinsValue();

            jSignalOnNeedToHideTooltip.Dispatch();
        }

        public void OnCollectButtonClick()
        {
            // Collecting only happens when taxes are ready. The listener is added before
            // CollectTaxes so that an event raised during the call is still caught, and the labels
            // are refreshed right after.
            if (jPlayerProfile.UserCity.CityTaxes.IsReadyToCollect)
            {
                jPlayerProfile.UserCity.CityTaxes.TaxesCollected.AddListener(ShowTaxesCollectionAnimation);
                jPlayerProfile.UserCity.CityTaxes.CollectTaxes();
                UpdatedButtonAndCoinsLabel();
            }
        }

        public void OnUpgradeButtonClick()
        {
           var panel = UIManager.GetPanel<UpgradePanelView>();
            panel.Show();
            // The panel receives this view along with the hall, after it has been shown.
            panel.RefreshPanel(_cityHall, this);
        }

        public void OnInfoButtonClick()
        {
            // Each element is flipped on its own. Show hides them all first, so the first press
            // after opening reveals all of them.
            for (int i = 0; i < _infoElements.Count; i++)
            {
                var element = _infoElements[i];
                element.SetActive(!element.activeSelf);
            }
        }

        private void HideInfoElements()
        {
            for (int i = 0; i < _infoElements.Count; i++)
            {
                var element = _infoElements[i];
                element.SetActive(false);
            }
        }

        private void UpdatedButtonAndCoinsLabel()
        {
            CheckButtonState();
            UpdateCityHallLabelsData();
        }

        private void ShowTaxesCollectionAnimation(int coins)
        {
            UpdatedButtonAndCoinsLabel();

            jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(_taxesToCollect.gameObject.transform.position), FlyDestinationType.SoftCoins, null, coins.ToString());

            // The listener removes itself after one event, so repeated collects do not pile up
            // animation listeners.
            jPlayerProfile.UserCity.CityTaxes.TaxesCollected.RemoveListener(ShowTaxesCollectionAnimation);
        }

        private void CheckButtonState()
        {
            _collectButton.interactable = jPlayerProfile.UserCity.CityTaxes.IsReadyToCollect;
        }

        private void UpdatePanel()
        {
            UpdateHappinessData();
            UpdatedButtonAndCoinsLabel();
        }

        private void UpdateHappinessData()
        {
            // Every column gets the same total happiness percent, after the outer bounds are fixed
            // to 0 and 100.
            _happinessColumns[0].SetMinBound(MinHappinessBoundValue);
            _happinessColumns[_happinessColumns.Count - 1].SetMaxBound(MaxHappinessBoundValue);
            var happinessPercent = jHappinessData.TotalHappinessPercent;

            foreach (var happyColumn in _happinessColumns)
            {
                happyColumn.SetColumn(happinessPercent);
            }
        }

        private void UpdateCityHallLabelsData()
        {
            _taxPerHour.text = jPlayerProfile.UserCity.CityTaxes.CoinsPerDay.ToString();
            _taxesToCollect.text = jPlayerProfile.UserCity.CityTaxes.CurrentCoins.ToString();
            _populationCount.text = jCityPopulation.GetTotalCityPopulation().ToString();
            {
                var current = jGameManager.UpgradedDwellingHousesAmount;
                // Multiplying by 1f makes this float division. For example, 3 upgraded houses
                // against a limit of 10 fill 0.3 of the bar and read "3/10", while integer
                // division would give 0.
                _dwellingUpgradesCapacitySlider.FillAmount = 1f * current / _cityHall.LimitDwelling;
                _dwellingUpgradesCapacityText.text = string.Format("{0}/{1}", current,_cityHall.LimitDwelling);
            }
        }

        private void OnPointerDownCallback()
        {
            // The tooltip is anchored to the max-level placeholder, which is the object the
            // long-press trigger serves.
            jSignalOnNeedToShowTooltip.Dispatch(new TooltipData()
            {
                Type = TooltipType.Simple,
                Message = Singleton<LocalizationMLS>.Instance.GetText("UPGRADE_TOOLTIP_MAX_LVL"),
                ItemTransform = (RectTransform) _upgradeButtonMaxLvl.transform
            });
            // A new coroutine starts on each press, so each one sends its own hide two seconds
            // after its press.
            StartCoroutine(TurnOffToolTip());
        }

        public IEnumerator TurnOffToolTip()
        {
            // WaitForSeconds counts scaled game time, so the delay follows Time.timeScale.
            yield return new WaitForSeconds(2f);
            jSignalOnNeedToHideTooltip.Dispatch();
        }
    }
}
