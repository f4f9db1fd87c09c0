using UnityEngine;

namespace AllaVex.GameLogic.Settings.GamePrefs
{
    /// <summary>
    /// The game's preferences kept on the device (Unity's PlayerPrefs), among them the device id the game server
    /// knows the player by (the device's own identifier until the server gives one at login).
    /// </summary>
    public class GamePrefs : IGamePrefs
    {
        private const string DeviceIdKey = "DeviceId";

        public string DeviceId
        {
            get
            {
                return PlayerPrefs.HasKey(DeviceIdKey) ? PlayerPrefs.GetString(DeviceIdKey) : SystemInfo.deviceUniqueIdentifier;
            }
            set
            {
                PlayerPrefs.SetString(DeviceIdKey, value);
            }
        }

        public string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public float GetFloat(string key)
        {
            return PlayerPrefs.GetFloat(key);
        }

        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
