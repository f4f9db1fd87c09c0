/*
 * Rate prompt: Rate closes as Ok, while Later first stores the toggle state in the PlayerPrefs key
 * that RateUsController reads, so a ticked toggle stops later prompts, and then closes as Cancel.
 */
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    public class RateUsPopupView : BasePopupView
    {
        [SerializeField] 
        private Toggle _laterToggle;

        public void OnRateClick()
        {
            this.OnOkButtonClick();
        }

        public void OnLaterClick()
        {
            PlayerPrefs.SetInt("is_show_rate_popup", this._laterToggle.isOn ? 1 : 0);
            this.OnCancelButtonClick();
        }
    }
}
