/*
 * Handles mode selection: every frame it shows burger energy and the refresh countdown, it lets
 * the player pick a mode when soft currency covers the bet, and it sells the missing energy for
 * hard currency. Set must run before the first Update, because Update reads the profile and
 * restaurant that Set stores. _isBusyNow stops the per-frame cooldown toggling of mode items while
 * a selection is pending. _cachedNeedEnergy limits skip-price work to frames where the missing
 * energy changes. _signalSkipNotActual lets the per-frame check tell an open purchase popup that
 * energy has refilled.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Restaurant.Items;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;
using Assets.LanraRa.UI.Core.Signals;
using TMPro;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Subviews
{
    public class ChooseModeSubview : MonoBehaviour
    {
        public Action<RestaurantMode> OnModeSelected = (m) => { };
        public Action<Action> OnWantSkipCooldown = (a) => { };

        public Action OnVideoWatchClick;

        [SerializeField] private List<ModeItem> _modeItems;

        [SerializeField] private GameObject _gameObjectAbout;
        [SerializeField] private GameObject _gameObjectRefreshingCounter;

        [SerializeField] private TextMeshProUGUI _textEnergy;
        [SerializeField] private TextMeshProUGUI _textRefreshTime;

        [SerializeField] private TextMeshProUGUI _textSkipPrice;
        [SerializeField] private Button _buttonSkip;

        private IPlayerProfile _playerProfile;
        private IPopupManager _popupManager;
        private IRestaurant _restaurant;
        private bool _isBusyNow;
        private Signal _signalSkipNotActual;
        private SignalOnSkipPriceChanged _signalOnSkipPriceChanged;
        
        /// <summary>
        /// Does nothing at full energy. The price covers the missing units: with MaxEnergy 5 and
        /// energy 2 it asks for 3, and the result is truncated to int. The button stays disabled
        /// while a popup is open; after Ok it is re-enabled only through the callback handed to
        /// OnWantSkipCooldown.
        /// </summary>
        public void OnSkipClick()
        {

            if (_playerProfile.BurgersEnergy < _restaurant.MaxEnergy)
            {
                _buttonSkip.interactable = false;
                var value = (int) _restaurant.GetCooldownSkipPrice(_restaurant.MaxEnergy - _playerProfile.BurgersEnergy);

                if (_playerProfile.PlayerResources.HardCurrency >= value)
                {
                    // A new signal for each purchase popup. It is cleared when the popup returns,
                    // and UpdateEnergyAndCooldown sends it once if energy reaches max while the
                    // popup is still open.
                    _signalSkipNotActual = new Signal();
                    _popupManager.Show(new PurchaseByPremiumPopupSettings(value, _signalSkipNotActual), (result) =>
                    {
                        _signalSkipNotActual = null;
                        if (result == PopupResult.Ok)
                        {
                            OnWantSkipCooldown(() => { _buttonSkip.interactable = true; });
                        }
                        else
                        {
                            _buttonSkip.interactable = true;
                        }
                    });
                }
                else
                {
                    // Shortfall example: price 30 with 18 hard currency gives 12.
                    var needHardCurrency = value - _playerProfile.PlayerResources.HardCurrency;
                    _popupManager.Show(new NotEnoughMoneyPopupSettings((PriceType.OnlyHard), needHardCurrency), (result) =>
                    {
                        _buttonSkip.interactable = true;
                    });
                }
            }
        }

        public void OnWatchVideoClick()
        {
            OnVideoWatchClick();
        }

        public void Set(List<RestaurantMode> restaurantModes, IPlayerProfile playerProfile, IPopupManager popupManager, IRestaurant restaurant,
            SignalOnSkipPriceChanged signalOnSkipPriceChanged)
        {
            _playerProfile = playerProfile;
            _popupManager = popupManager;
            _restaurant = restaurant;
            _signalOnSkipPriceChanged = signalOnSkipPriceChanged;

            // Zeroing _cachedNeedEnergy makes the next update recompute and send the skip price
            // whenever energy is missing. Mode items pair with restaurantModes by index, so there
            // must be at least as many modes as items.
            _isBusyNow = false;
            _cachedNeedEnergy = 0;
            for (var i = 0; i < _modeItems.Count; i++)
            {
                _modeItems[i].Set(restaurantModes[i], _playerProfile.CurrentLevelData.CurrentLevel);
                _modeItems[i].OnModeSelected = ModeSelectedHandler;
            }
            UpdateEnergyAndCooldown();
        }

        private int _cachedNeedEnergy;

        /// <summary>
        /// Unity calls this every frame, so the energy text, countdown and item states follow the
        /// profile continuously.
        /// </summary>
        private void Update()
        {
            UpdateEnergyAndCooldown();
        }

        /// <summary>
        /// Marks the view busy and blocks every item with onlyBlock before checking currency, so no
        /// second mode can be picked meanwhile. The energy text shows one less than the profile,
        /// for example 2/5 for 3/5, until the next UpdateEnergyAndCooldown rewrites it.
        /// </summary>
        private void ModeSelectedHandler(RestaurantMode restaurantMode)
        {
            _isBusyNow = true;
            SwitchModeItemsCooldownEnable(true, true);
            if (_playerProfile.PlayerResources.SoftCurrency >= restaurantMode.Bet)
            {
                _textEnergy.text = (_playerProfile.BurgersEnergy - 1) + "/" + _restaurant.MaxEnergy;
                OnModeSelected(restaurantMode);
            }
            else
            {
                // Shortfall example: bet 100 with 60 soft currency gives 40. When the popup
                // closes, the items are unblocked and the busy flag is cleared so Update takes
                // over again.
                var needSoftCurrency = restaurantMode.Bet - _playerProfile.PlayerResources.SoftCurrency;
                _popupManager.Show(new NotEnoughMoneyPopupSettings((PriceType.OnlySoft), needSoftCurrency), (result) =>
                {
                    _isBusyNow = false;
                    SwitchModeItemsCooldownEnable(false, true);
                });
            }
        }

        private void UpdateEnergyAndCooldown()
        {
            // The about block and the refresh counter are mutually exclusive and depend only on
            // BurgersFullCooldown.
            _gameObjectAbout.SetActive(_playerProfile.BurgersFullCooldown <= 0);
            _gameObjectRefreshingCounter.SetActive(_playerProfile.BurgersFullCooldown > 0);

            _textEnergy.text = _playerProfile.BurgersEnergy + "/" + _restaurant.MaxEnergy;
            // The countdown text changes only while the truncated cooldown is at least one second;
            // otherwise the last text stays.
            if ((int) _playerProfile.BurgersCooldown > 0)
            {
                _textRefreshTime.text = UiUtilities.GetFormattedTimeFromSeconds((int) _playerProfile.BurgersCooldown);
            }
            
            if (!_isBusyNow)
            {
                // While not busy, the items are in the cooldown state exactly when energy is 0.
                SwitchModeItemsCooldownEnable(_playerProfile.BurgersEnergy == 0);
            }

            var needEnergy = _restaurant.MaxEnergy - _playerProfile.BurgersEnergy;
            // The price is recomputed and sent only when the missing energy changes. At full
            // energy, needEnergy 0 updates the cache but leaves the old price text.
            if (_cachedNeedEnergy != needEnergy)
            {
                if (needEnergy > 0)
                {
                    var price = (int) _restaurant.GetCooldownSkipPrice(needEnergy);
                    _signalOnSkipPriceChanged.Dispatch(price);
                    _textSkipPrice.text = price.ToString();
                }
                _cachedNeedEnergy = needEnergy;
            }

            // One-shot: the signal is nulled after sending so it fires only once per popup.
            if (_signalSkipNotActual != null && _playerProfile.BurgersEnergy == _restaurant.MaxEnergy)
            {
                _signalSkipNotActual.Dispatch();
                _signalSkipNotActual = null;
            }
        }

        /// <summary>
        /// Passes both flags to every mode item; onlyBlock defaults to false for the per-frame
        /// energy case.
        /// </summary>
        private void SwitchModeItemsCooldownEnable(bool isCooldown, bool onlyBlock = false)
        {
            _modeItems.ForEach(i => i.SetCooldownEnable(isCooldown, onlyBlock));
        }
    }
}
