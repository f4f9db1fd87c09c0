/*
 * Dialog for typing a new city name. Show prefills the input with the profile's city name, unless
 * that name is empty or the placeholder "DefaultName". OK is enabled only while the input holds
 * text. OK dispatches the typed text through SignalOnNeedToRenameCity and hides the panel; Cancel
 * only hides it. The panel never changes the name itself; that is left to listeners of the signal.
 */
namespace AllaVex.Engine.UI.Views.SettingsPanel
{
    using Assets.LanraRa.UI.Core.Views;
    using GameLogic.PlayerProfile.Models.Api;
    using strange.extensions.mediation.impl;
    using AllaVex.Engine.UI.Extensions.UISignals;
    using UnityEngine.UI;

    /// <summary>
    /// Panel is appear, when the player is clicking on: RenameCityBtn
    /// </summary>
    public class RenameCityPanelView : UIPanelView
    {
        [Inject]
        public SignalOnNeedToRenameCity SignalOnNeedToRenameCity { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        public Button OkButton;

        public InputField CityInputField;

        public override void Show()
        {
            base.Show();
            string cityName = jPlayerProfile.UserCity.CityName;
            // The placeholder name and an empty name both start the field blank with OK disabled,
            // so the player must type something first.
            if (cityName != "DefaultName" && !string.IsNullOrEmpty(cityName)) 
            {
                CityInputField.text = jPlayerProfile.UserCity.CityName;
                OkButton.interactable = true;
            }
            else 
            {
                CityInputField.text = string.Empty;
                OkButton.interactable = false;
            }
            
            // From here on, each edit re-evaluates whether OK is enabled.
            CityInputField.onValueChanged.AddListener(OnInputValueChanged);
        }
        

        private void OnInputValueChanged(string newValue)
        {
            // Only an empty string disables OK, so whitespace-only text still enables it.
            OkButton.interactable = !string.IsNullOrEmpty(newValue);
        }

        public void OnOkButtonClick()
        {
            // The text goes out as typed, with no trimming, and the panel hides at once without
            // waiting for the server.
            SignalOnNeedToRenameCity.Dispatch(CityInputField.text);
            Hide();
        }

        public void OnCancelClick()
        {
            Hide();
        }
    }
}
