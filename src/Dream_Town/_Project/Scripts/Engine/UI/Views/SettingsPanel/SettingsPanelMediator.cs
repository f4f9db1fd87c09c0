/*
 * Connects the settings panel view to the show signal, the player profile and the server
 * communicator. On register it subscribes ShowPanel to SignalShowSettingsPanel, initializes the
 * view and listens for rename requests coming from the view. A rename is sent to the server
 * together with the city's Id. Only when the callback reports success are the profile's city name
 * and the view's label updated. OnCityNameChangedOnServerSignal is dispatched after either
 * outcome.
 */
namespace AllaVex.Engine.UI.Views.SettingsPanel 
{
    using Assets.LanraRa.UI.Core.Views;
    using GameLogic.PlayerProfile.Models.Api;
    using GameLogic.ServerCommunication.Models.Api;
    using strange.extensions.mediation.impl;
    using strange.extensions.signal.impl;

    public class SignalShowSettingsPanel : Signal {}

    public class SettingsPanelMediator : UIPanelMediator
    {
        #region Dependency Injection

        [Inject]
        public SettingsPanelView View { get; set; }
        
        [Inject]
        public SignalShowSettingsPanel jSignalShowSettingsPanel { get; set; }
        
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }
        
        #endregion
        
        public override void OnRegister()
        {
            base.OnRegister();
            jSignalShowSettingsPanel.AddListener(ShowPanel);
            // Init configures the settings toggles and subscribes to support notifications once,
            // before the panel is first shown.
            View.Init();
            View.SignalOnNeedToRenameCity.AddListener(OnCityNameRenamed);
        }

        /// <summary>
        /// For PanelList shows, when player is clicked in game menu 'Settings' button
        /// </summary>
        private void ShowPanel()
        {
            View.Show();
            // Refreshes the version text, player id, city name and both login buttons on every
            // opening.
            View.UpdatePanel();
        }

        /// <summary>
        /// Sends the new city name to the server and applies it when the server accepts it
        /// </summary>
        private void OnCityNameRenamed(string cityName)
        {
            jServerCommunicator.RenameCity(cityName, jPlayerProfile.UserCity.Id, result =>
            {
                // On failure the profile and the label keep the old name.
                if (result)
                {
                    jPlayerProfile.UserCity.CityName = cityName;
                    View.SetCityName(cityName);
                }
                // Dispatched on failure too, so it signals that the request finished, not that it
                // succeeded.
                View.OnCityNameChangedOnServerSignal.Dispatch();
            });
        }
    }
}
