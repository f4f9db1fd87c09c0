/*
 * Drives a compact HUD panel showing soft and hard currency, the player level and experience
 * progress. Button clicks are wired once in PreRegister. Signal listeners are added in OnRegister
 * and removed in OnRemove, so the currency and level texts follow signals only while the panel is
 * registered. OnEnable reseeds the texts from the player profile, and Update recomputes the
 * experience bar every frame. The bank buttons hide this panel before requesting the bank on the
 * matching tab.
 */
using System;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.UI.Views.Bank;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.StrangeIoC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    #region MonoBehaviour

    /// <summary>
    /// HUD Remote Control View Component
    /// </summary>
    public class HudRemoteView : AViewMediator
    {
        /// <summary>
        /// Panel that is hidden before the bank is requested.
        /// </summary>
        [SerializeField] private UIPanelView _panelView;

        [SerializeField] private TextCounterEffect _softAmountCurrency;

        [SerializeField] private Button _softBankButton;

        [SerializeField] private TextCounterEffect _hardAmountCurrency;

        [SerializeField] private Button _hardBankButton;

        [SerializeField] private TextValueObject _playerLevelObj;

        [SerializeField] private Button _playerLevelButton;

        [SerializeField] private Image _playerExpProgressBar;

        /// <summary>
        /// Initialised in PreRegister and shown on level-button clicks.
        /// </summary>
        [SerializeField] private HudTooltipProfile _hudTooltipProfile;

        #endregion

        #region Strange Inject

        [Inject] public IPlayerProfile jPlayerProfile { get; set; }

        [Inject] public SignalOnHudViewSoftCurrencyUpdated jSignalOnHudViewSoftCurrencyUpdated { get; set; }
        [Inject] public SignalOnHudViewHardCurrencyUpdated jSignalOnHudViewHardCurrencyUpdated { get; set; }

        [Inject] public UserLevelUpSignal jUserLevelUpSignal { get; set; }

        /// <summary>
        /// Show Bank Panel Signal
        /// </summary>
        [Inject] public SignalShowBankPanel jSignalShowBankPanel { get; set; }

        /// <summary>
        /// Signal dispatched on player level button click
        /// </summary>
        [Inject] public OnPlayerTooltipClickSignal jOnPlayerTooltipClickSignal { get; set; }

        #endregion

        #region AMediator Implementation

        /// <inheritdoc cref="AViewMediator" />
        protected override void PreRegister()
        {
            // The tooltip is initialised here, before any click can call Show.
            _hudTooltipProfile.Init();
            _softBankButton.onClick.AddListener(() => OnSoftBankButtonClick());
            _hardBankButton.onClick.AddListener(() => OnHardBankButtonClick());
            _playerLevelButton.onClick.AddListener(() => OnPlayerLevelButtonClick());
        }

        /// <inheritdoc cref="AViewMediator" />
        protected override void OnRegister()
        {
            // Each listener added here must have a matching removal in OnRemove; a listener that
            // is never removed stays subscribed after the panel is removed.
            jSignalOnHudViewSoftCurrencyUpdated.AddListener(OnHudViewSoftCurrencyUpdated);
            jSignalOnHudViewHardCurrencyUpdated.AddListener(OnHudViewHardCurrencyUpdated);
            jUserLevelUpSignal.AddListener(OnUserLevelUp);
        }

        /// <inheritdoc cref="AViewMediator" />
        protected override void OnRemove()
        {
            jSignalOnHudViewSoftCurrencyUpdated.RemoveListener(OnHudViewSoftCurrencyUpdated);
            jSignalOnHudViewHardCurrencyUpdated.RemoveListener(OnHudViewHardCurrencyUpdated);
            jUserLevelUpSignal.RemoveListener(OnUserLevelUp);
        }

        #endregion

        private void OnEnable()
        {
            // The displayed level is CurrentLevel + 1, so a stored 4 shows as "5".
            _playerLevelObj.Value = (jPlayerProfile.CurrentLevelData.CurrentLevel + 1).ToString();
            // Both counters are reseeded from the profile resources on every enable, independently
            // of the update signals.
            _softAmountCurrency.text = jPlayerProfile.PlayerResources.SoftCurrency;
            _hardAmountCurrency.text = jPlayerProfile.PlayerResources.HardCurrency;
        }

        /// <summary>
        /// Fill is the current experience divided by a level's experience threshold, e.g. 150 of
        /// 600 gives 0.25. When CurrentLevel is not below the number of levels, index CurrentLevel
        /// - 1 is used: with 10 levels and CurrentLevel 10, the bar reads Levels[9]. Otherwise
        /// Levels[CurrentLevel] is used. It runs every frame, so no signal is needed to keep the
        /// bar current.
        /// </summary>
        private void Update()
        {
            if (jPlayerProfile.CurrentLevelData.ObjectUserLevelsesBalanceData.Levels.Count <=
                jPlayerProfile.CurrentLevelData.CurrentLevel)
                _playerExpProgressBar.fillAmount = jPlayerProfile.CurrentLevelData.CurrentExp /
                                                   (float) jPlayerProfile.CurrentLevelData.ObjectUserLevelsesBalanceData
                                                       .Levels[jPlayerProfile.CurrentLevelData.CurrentLevel - 1]
                                                       .Experience;
            else
                _playerExpProgressBar.fillAmount = jPlayerProfile.CurrentLevelData.CurrentExp /
                                                   (float) jPlayerProfile.CurrentLevelData.ObjectUserLevelsesBalanceData
                                                       .Levels[jPlayerProfile.CurrentLevelData.CurrentLevel].Experience;
        }

        private void OnSoftBankButtonClick()
        {
            // Hides this panel first, then requests the bank on the Soft tab; the hard button does
            // the same with the Hard tab.
            _panelView.Hide();
            jSignalShowBankPanel.Dispatch(StartTabType.Soft);
        }

        private void OnHardBankButtonClick()
        {
            _panelView.Hide();
            jSignalShowBankPanel.Dispatch(StartTabType.Hard);
        }

        private void OnPlayerLevelButtonClick()
        {
            // The click signal is dispatched before the tooltip is shown, so its listeners run
            // before Show.
            jOnPlayerTooltipClickSignal.Dispatch();

            _hudTooltipProfile.Show();
        }

        private void OnHudViewSoftCurrencyUpdated(int amount)
        {
            // The amount comes straight from the signal, not from the profile.
            _softAmountCurrency.text = amount;
        }

        private void OnHudViewHardCurrencyUpdated(int amount)
        {
            _hardAmountCurrency.text = amount;
        }

        private void OnUserLevelUp(LevelUpStructure levelUpStructure)
        {
            // Reads the level from the profile rather than from the LevelUpStructure argument,
            // using the same +1 offset as OnEnable.
            _playerLevelObj.Value = (jPlayerProfile.CurrentLevelData.CurrentLevel + 1).ToString();
        }
    }
}
