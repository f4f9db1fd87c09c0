/*
 * Key-value preference store with typed get and set pairs for strings, ints and floats, an
 * explicit Save call and a settable DeviceId.
 */
namespace AllaVex.GameLogic.Settings.GamePrefs
{
    public interface IGamePrefs
    {
        #region Public Properties

        string DeviceId { get; set; }

        #endregion

        #region Public Methods and Operators

        string GetString(string key);

        void SetString(string key, string value);

        int GetInt(string key);

        void SetInt(string key, int value);

        float GetFloat(string key);

        void SetFloat(string key, float value);

        void Save();
		#endregion
	}
}
