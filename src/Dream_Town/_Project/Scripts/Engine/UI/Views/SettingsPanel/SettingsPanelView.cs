/*
 * Settings panel with sound, effects and notification toggles, a help button, a city rename entry
 * and two login buttons. Init sets up the toggles and the game-service icon and subscribes to
 * support notifications; UpdatePanel fills in the build text, the city name and both button
 * states. The game button follows the Primary communicator and the social button follows the
 * Secondary one. A click disables its button, then logs out if the user is authorized or
 * authorizes otherwise. The matching callback calls SetGameButtonState or SetSocialButtonState,
 * which swaps the enabled and disabled objects, sets a localized login or logout label, re-enables
 * the button and hides its loading icon.
 */
using System;

namespace AllaVex.Engine.UI.Views.SettingsPanel
{
    using Assets.LanraRa.UI.Core.Views;
    using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
    using Assets.Scripts.Engine.ExternalServices.Model.api;
    using Assets.Scripts.Engine.UI.Views.Hud;
    using GameLogic.PlayerProfile.Models.Api;
    using GameLogic.Settings.BuildSettings.Models.Api;
    using GameLogic.Settings.GameSettings.Models.Api;
    using UnityEngine;
    using strange.extensions.mediation.impl;
    using AllaVex.Engine.UI.Extensions.UISignals;
    using TMPro;
    using UnityEngine.UI;
    using GameLogic.SocialCommunicator.api;

    /// <summary>
    /// Panel is appear, when the player is clicking on: SettingsBtn
    /// </summary>
    public class SettingsPanelView : UIPanelView
    {
        [Inject]
        public SignalOnNeedToRenameCity SignalOnNeedToRenameCity { get; set; }

        [Inject]
        public OnCityNameChangedOnServerSignal OnCityNameChangedOnServerSignal { get; set; }

        [Inject(SocialNetworkCommunicatorTypes.Primary)]
        public ISocialNetworkCommunicator SocialNetworkCommunicator { get; set; }

        [Inject(SocialNetworkCommunicatorTypes.Secondary)]
        public ISocialNetworkCommunicator SecondarySocialNetworkCommunicator { get; set; }

        [Inject]
        public IGameSettings jGameSettings { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IPlayerSupportWrapper jPlayerSupportWrapper { get; set; }

        [Inject]
        public IDebug Debug { get; set; }

        [Inject]
        public IBuildSettings jBuildSettings { get; set; }

        [Inject]
        public Extensions.FriendListPanel.SignalShowFriendListPanel jSignalShowFriendListPanel { get; set; }

        #region View methods

        [SerializeField]
        private Text _cityNameText;

        [SerializeField]
        private Button _gameButton;
        [SerializeField]
        private Button _socialButton;

        /// <summary>
        /// The Enabled object shows the logged-in state with a logout label and the Disabled object
        /// the logged-out state with a login label; each state update activates exactly one of
        /// them.
        /// </summary>
        [SerializeField]
        private GameObject _gameButtonEnabled;
        [SerializeField]
        private GameObject _gameButtonDisabled;

        [SerializeField]
        private GameObject _socialButtonEnabled;
        [SerializeField]
        private GameObject _socialButtonDisabled;

        /// <summary>
        /// Its Value is set from numbers parsed out of support notification messages and reset to 0
        /// when help opens.
        /// </summary>
        [SerializeField]
        private HudNotificationButton _helpNotification;

        [SerializeField]
        private Image _gameIconEnabled;
        [SerializeField]
        private Image _gameIconDisabled;

        [SerializeField]
        private SettingsToggleChange _musicToggle;

        [SerializeField]
        private SettingsToggleChange _effectsToggle;

        [SerializeField]
        private SettingsToggleChange _pushToggle;

        [SerializeField]
        private RenameCityPanelView _renameCityPanel;

        [SerializeField]
        private TextMeshProUGUI _buildDataText;

        [SerializeField]
        private Sprite _googlePlaySprite;
        [SerializeField]
        private Sprite _gameCenterSprite;

        /// <summary>
        /// Using for block input and show loading at time on FB loggin process
        /// </summary>
        [SerializeField]
        private LoadingIconView _fbLoadingImage;

        /// <summary>
        /// Using for block input and show loading at time on game service loggin process
        /// </summary>
        [SerializeField]
        private LoadingIconView _gameLoadingImage;

        /// <summary>
        /// The mediator calls this on register, before the panel is first shown.
        /// </summary>
        public void Init()
        {
            SetSocialIcon();
            _musicToggle.InitToggle(SettingsToggleType.Music);
            _effectsToggle.InitToggle(SettingsToggleType.Effects);
            _pushToggle.InitToggle(SettingsToggleType.Notifications);
            jPlayerSupportWrapper.NotificationReceived += OnHelpshiftNotificationReceived;
        }

        private void SetSocialIcon()
        {
            // Both the enabled and the disabled icon get the same sprite, so the icon does not
            // change with login state.
            _gameIconEnabled.sprite = _googlePlaySprite;
            _gameIconDisabled.sprite = _googlePlaySprite;
        }

        public void SetCityName(string cityName)
        {
            _cityNameText.text = cityName;
        }

        public void OnChangeCityNameButtonClick()
        {
            _renameCityPanel.Show();
        }

        public void OnHeplButtonClick()
        {
            jPlayerSupportWrapper.ShowFAQs();
            // Opening help clears the notification badge.
            _helpNotification.Value = 0;
        }

        private void OnHelpshiftNotificationReceived(string message)
        {
            try
            {
                // The message text is parsed as a 16-bit number, for example "3" sets the badge to
                // 3. A non-numeric message is logged and leaves the badge unchanged.
                _helpNotification.Value = Convert.ToInt16(message);
            }
            catch (FormatException e)
            {
                Debug.Log("Input string is not a sequence of digits : " + e, false);
            }
        }

        public void OnSocialNetworkButtonClick()
        {
            // The button stays disabled with loading shown until an authorize or logout callback
            // reaches SetSocialButtonState.
            _socialButton.interactable = false;
            _fbLoadingImage.Show();
            SocialButtonClicked(SecondarySocialNetworkCommunicator);
        }

        public void OnSocialGameButtonClick()
        {
            _gameButton.interactable = false;
            // The panel hides immediately; the callback later re-enables the button and hides
            // _gameLoadingImage.
            GameButtonClicked(SocialNetworkCommunicator);
            Hide();
        }

        public void OnFriendsButtonClick()
        {
            // Opens the friend list with a null argument, then closes settings.
            jSignalShowFriendListPanel.Dispatch(null);
            Hide();
        }

        private void SocialButtonClicked(ISocialNetworkCommunicator social)
        {
            // The same button logs out when the user is authorized and logs in otherwise.
            if (social.IsUserAuthorized)
            {
                social.Logout(OnLogoutSocial);
            }
            else
            {
                social.Authorize(OnSocialAuthorized);
            }
        }

        private void GameButtonClicked(ISocialNetworkCommunicator social)
        {
            if (social.IsUserAuthorized)
            {
                social.Logout(OnLogoutGame);
            }
            else
            {
                social.Authorize(OnGameAuthorized);
            }
        }
        
        private void OnSocialAuthorized(AuthorizeResult result)
        {
            // A failed authorization still re-enables the button and shows the login state.
            SetSocialButtonState(result.IsAuthorized);
        }

        private void OnGameAuthorized(AuthorizeResult result)
        {
            SetGameButtonState(result.IsAuthorized);
        }
        
        private void OnLogoutSocial(bool b, ISocialNetworkCommunicator socialNetworkCommunicator)
        {
            // The logout result flag is not read; the button always returns to the logged-out
            // state.
            SetSocialButtonState(false);
        }

        private void OnLogoutGame(bool b, ISocialNetworkCommunicator socialNetworkCommunicator)
        {
            SetGameButtonState(false);
        }
        #endregion
        
        public void UpdatePanel()
        {
            // For example, build version 1.0 and player id 42 give "version:1.0, playerId: 42".
            _buildDataText.text = string.Format("version:{0}, playerId: {1}", jBuildSettings.BuildVersion, jPlayerProfile.Id.Value);
            _cityNameText.text = jPlayerProfile.UserCity.CityName;

            // The state setters also re-enable both buttons and hide both loading icons, clearing
            // any state left by a login still in progress.
            SetGameButtonState(SocialNetworkCommunicator.IsUserAuthorized);
            SetSocialButtonState(SecondarySocialNetworkCommunicator.IsUserAuthorized);
        }

        private void SetSocialButtonState(bool isLogged)
        {
            if (isLogged)
            {
                _socialButtonEnabled.SetActive(true);
                _socialButtonDisabled.SetActive(false);

                // The label is fetched by localization key on each state change and written to the
                // first TextMeshProUGUI under the active object.
                _socialButtonEnabled.GetComponentInChildren<TextMeshProUGUI>().text =
                    Singleton<LocalizationMLS>.Instance.GetText("SETTINGS_SOCIAL_BTN_LOGOUT");
            }
            else
            {
                _socialButtonEnabled.SetActive(false);
                _socialButtonDisabled.SetActive(true);

                _socialButtonDisabled.GetComponentInChildren<TextMeshProUGUI>().text =
                    Singleton<LocalizationMLS>.Instance.GetText("SETTINGS_SOCIAL_BTN_LOGIN");
            }
            
            _socialButton.interactable = true;
            _fbLoadingImage.Hide();
        }

        private void SetGameButtonState(bool isLogged)
        {
            if (isLogged)
            {
                // The game button object is activated in both branches, so it is visible whatever
                // the login state.
                _gameButton.gameObject.SetActive(true);
                _gameButtonEnabled.SetActive(true);
                _gameButtonDisabled.SetActive(false);

                _gameButtonEnabled.GetComponentInChildren<TextMeshProUGUI>().text =
                    Singleton<LocalizationMLS>.Instance.GetText("SETTINGS_SOCIAL_BTN_LOGOUT");
            }
            else
            {
                _gameButton.gameObject.SetActive(true);
                _gameButtonEnabled.SetActive(false);
                _gameButtonDisabled.SetActive(true);

                _gameButtonDisabled.GetComponentInChildren<TextMeshProUGUI>().text =
                    Singleton<LocalizationMLS>.Instance.GetText("SETTINGS_SOCIAL_BTN_LOGIN");
            }
            
            _gameButton.interactable = true;
            _gameLoadingImage.Hide();
        }
    }
}
