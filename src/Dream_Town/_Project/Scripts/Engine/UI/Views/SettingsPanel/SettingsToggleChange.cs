/*
 * Binds a settings-panel toggle to one flag of the injected game settings, chosen by InitToggle.
 * InitToggle shows the stored value. When the player switches the toggle, the new value is written
 * only if it differs from the stored one. InitToggle can be called again to rebind the toggle to
 * another setting. The settings must be injected before InitToggle runs.
 */
namespace AllaVex.Engine.UI.Views.SettingsPanel
{
    using GameLogic.Settings.GameSettings.Models.Api;
    using strange.extensions.mediation.impl;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A toggle of the settings panel bound to one game setting (<see cref="InitToggle"/>): it shows the setting and
    /// writes it when the player switches it (the game settings store it and apply it: music, sound effects, pushes).
    /// </summary>
    public class SettingsToggleChange : View
    {
        [Inject]
        public IGameSettings jGameSettings { get; set; }

        [SerializeField]
        private Toggle _toggle;

        private bool _isInitialized;

        public SettingsToggleType ToggleType { get; private set; }

        public void InitToggle(SettingsToggleType toggleType)
        {
            ToggleType = toggleType;
            if (_toggle == null)
            {
                // If no Toggle is assigned in the inspector, the one on the same GameObject is
                // used.
                _toggle = GetComponent<Toggle>();
            }

            // On a later call this can fire the listener, but the value it sends matches the
            // setting, so nothing is written.
            _toggle.isOn = GetSetting();
            if (!_isInitialized)
            {
                _isInitialized = true;
                // The flag adds the listener only once, so calling InitToggle again does not write
                // a switch twice.
                _toggle.onValueChanged.AddListener(OnToggleValueChanged);
            }
        }

        private void OnToggleValueChanged(bool isOn)
        {
            // Skips writing when the value equals the stored one, e.g. when InitToggle itself sets
            // isOn.
            if (isOn == GetSetting())
            {
                return;
            }

            switch (ToggleType)
            {
                case SettingsToggleType.Music:
                    jGameSettings.IsMusicEnabled = isOn;
                    break;
                case SettingsToggleType.Effects:
                    jGameSettings.IsEffectsEnabled = isOn;
                    break;
                case SettingsToggleType.Notifications:
                    jGameSettings.IsPushNotificationsEnabled = isOn;
                    break;
            }
        }

        private bool GetSetting()
        {
            switch (ToggleType)
            {
                case SettingsToggleType.Music:
                    return jGameSettings.IsMusicEnabled;
                case SettingsToggleType.Effects:
                    return jGameSettings.IsEffectsEnabled;
                case SettingsToggleType.Notifications:
                    return jGameSettings.IsPushNotificationsEnabled;
                // A type with no case reads as off, and switching its toggle writes nothing.
                default:
                    return false;
            }
        }
    }
}
