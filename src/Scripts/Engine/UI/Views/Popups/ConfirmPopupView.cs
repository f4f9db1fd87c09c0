/*
 * Two-button confirmation popup: Initialize copies the title, message and both button labels from
 * ConfirmPopupSettings, and the confirm and cancel handlers close the popup through the base Ok
 * and Cancel paths.
 */
namespace Assets.Scripts.Engine.UI.Views.Popups
{
    using Scripts.Engine.UI.Views.Popups.Settings;
    using TMPro;
    using UnityEngine;
    /// <summary>
    /// Popup with two buttons (Confirm and Cancel)
    /// </summary>
    public class ConfirmPopupView: BasePopupView
    {
        [SerializeField]
        private TextMeshProUGUI _titleText;

        [SerializeField]
        private TextMeshProUGUI _messageText;

        [SerializeField]
        private TextMeshProUGUI _confirmButtonText;

        [SerializeField]
        private TextMeshProUGUI _cancelButtonText;

        [SerializeField]
        private GameObject _confirmButton;

        [SerializeField]
        private GameObject _cancelButton;
        
        /// <summary>
        /// Does not call base.Initialize, and a non-ConfirmPopupSettings argument makes the cast
        /// throw. The button objects are never toggled here, so an empty label still leaves its
        /// button visible.
        /// </summary>
        public override void Initialize(IPopupSettings settings)
        {
            var prop = (ConfirmPopupSettings)settings;

            this._titleText.text = prop.Title;
            this._messageText.text = prop.Message;
            this._confirmButtonText.text = prop.ConfirmButtonText;
            this._cancelButtonText.text = prop.CancelButtonText;
        }

        public void OnConfirmClick()
        {
            this.OnOkButtonClick();
        }

        public void OnCancelClick()
        {
            this.OnCancelButtonClick();
        }
    }
}
