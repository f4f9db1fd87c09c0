/*
 * Three settable switches for music, sound effects and push notifications; no persistence or
 * change events are declared here.
 */
namespace AllaVex.GameLogic.Settings.GameSettings.Models.Api
{
    #region Usings

    #endregion

    public interface IGameSettings
    {
        #region Public Properties

        bool IsMusicEnabled { get; set; }

        bool IsEffectsEnabled { get; set; }

        bool IsPushNotificationsEnabled { get; set; }

        #endregion
    }
}
