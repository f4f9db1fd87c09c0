/*
 * Keeps the player's music, sound effect and push notification choices in a private Settings
 * object held through the local data manager, and mirrors them onto the sound and push managers.
 * PostConstruct must run first, since every property reads or writes _settings. Each setter
 * updates the object, asks the data manager to save, then applies the change.
 */
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.LanraRa.SoundManager;
using UnityEngine;

namespace AllaVex.GameLogic.Settings.GameSettings.Models.Api
{
    public class GameSettings : IGameSettings
    {
        private Settings _settings;

        [Inject]
        public ILocalDataManager jLocalDataManager { get; set; }

        [Inject]
        public PushNotificationsManager jPushNotificationsManager { get; set; }

        [Inject]
        public ISoundManager jSoundManager { get; set; }
        
        #region Public Api
        [PostConstruct]
        public void PostConstruct()
        {
            // A stored Settings is reused and its flags are reapplied. With none, all three
            // default to on and the new object is registered with AddData, with no SaveData call
            // on this path.
            Settings localSettings = jLocalDataManager.GetData<Settings>();

            if (localSettings != null)
            {
                _settings = localSettings;

                SwitchMusic(localSettings.IsMusicEnabled);
                SwitchEffects(localSettings.IsEffectsEnabled);
                SwitchPushes(localSettings.IsPushNotificationsEnabled);
            }
            else
            {
                SetValues(true, true, true);

                jLocalDataManager.AddData(_settings);
            }
        }

        public bool IsMusicEnabled
        {
            get { return _settings.IsMusicEnabled; }
            // The value is stored, then saved, then applied. Setting false mutes music, since
            // IsMusicMuted becomes true.
            set
            {
                _settings.IsMusicEnabled = value;
                SaveSettings();
                SwitchMusic(value);
            }
        }

        public bool IsEffectsEnabled
        {
            get { return _settings.IsEffectsEnabled; }
            set
            {
                _settings.IsEffectsEnabled = value;
                SaveSettings();
                SwitchEffects(value);
            }
        }

        public bool IsPushNotificationsEnabled
        {
            get { return _settings.IsPushNotificationsEnabled; }
            set
            {
                _settings.IsPushNotificationsEnabled = value;
                SaveSettings();
                SwitchPushes(value);
            }
        }
        #endregion

        #region Helpers

        private void SetValues(bool isMusic, bool isEffects, bool isPush)
        {
            _settings = new Settings
            {
                IsMusicEnabled = isMusic,
                IsEffectsEnabled = isEffects,
                IsPushNotificationsEnabled = isPush
            };

            SwitchMusic(isMusic);
            SwitchEffects(isEffects);
            SwitchPushes(isPush);
        }

        private void SaveSettings()
        {
            jLocalDataManager.SaveData();
        }
        
        /// <summary>
        /// The flags mean enabled while the sound manager takes muted, hence the negation.
        /// </summary>
        private void SwitchMusic(bool isOn)
        {
            jSoundManager.IsMusicMuted = !isOn;
        }

        private void SwitchEffects(bool isOn)
        {
            jSoundManager.IsSfxMuted = !isOn;
        }

        /// <summary>
        /// Only turning pushes off acts, by clearing remote notifications; turning them on changes
        /// nothing beyond the stored flag.
        /// </summary>
        private void SwitchPushes(bool isOn)
        {


            if (!isOn)
            {
                jPushNotificationsManager.ClearRemoteNotifications();
              
            }
        }
        #endregion

        #region Local Classes

        /// <summary>
        /// Marked Serializable; its three public fields are the whole stored state.
        /// </summary>
        [System.Serializable]
        private class Settings
        {
            public bool IsMusicEnabled;
            public bool IsEffectsEnabled;
            public bool IsPushNotificationsEnabled;
        }
        #endregion

        
    }
}
