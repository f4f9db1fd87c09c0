namespace Assets.Scripts.Engine.UI.Views.Popups
{
    using Scripts.Engine.UI.Views.Popups.Settings;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    /// <summary>
    /// It is a base classs for popup views. 
    /// Oper of the base popup view is to initialize it by setting data to the game objects and make them
    /// visible. After the view is initialized the show method should be called. This method gets so called 
    /// callback with the result of result of the popup.
    /// </summary>
    public class PopupView : BasePopupView
    {
        [SerializeField]
        protected TextMeshProUGUI HeaderText;

        [SerializeField]
        protected TextMeshProUGUI MessageText;

        [SerializeField]
        protected GameObject OkButton;

        [SerializeField]
        protected GameObject CancelButton;

        [SerializeField]
        protected TextMeshProUGUI OkButtonText;

        [SerializeField]
        protected TextMeshProUGUI CancelButtonText;

        [SerializeField]
        private Image ContentBgImage;

        [SerializeField]
        private Sprite PopupBgWhite;

        [SerializeField]
        private Sprite PopupBgRed;

        /// <summary>
        /// It handles when the user press confirmation button.
        /// </summary>
        public void OnConfirmPressed()
        {
            OnOkButtonClick();
        }

        /// <summary>
        /// It handles when the user press cancel button.
        /// </summary>
        public void OnCancelPressed()
        {
            OnCancelButtonClick();
        }

        /// <summary>
        /// Setups the popup view.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public override void Initialize(IPopupSettings settings)
        {
            HeaderText.text = settings.Title;
            MessageText.text = settings.Message;

            SetPopupButton(OkButton, OkButtonText, settings.ConfirmButtonText);
            SetPopupButton(CancelButton, CancelButtonText, settings.CancelButtonText);

            if (settings.IsErrorMessage)
            {
                ContentBgImage.sprite = PopupBgRed;
            }
            else
            {
                ContentBgImage.sprite = PopupBgWhite;
            }
        }

        /// <summary>
        /// Sets the popup button.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="buttonText">The button text.</param>
        /// <param name="text">The text.</param>
        protected void SetPopupButton(GameObject button, TextMeshProUGUI buttonText, string text)
        {
            button.SetActive(text != null);
            buttonText.text = text;
        }
    }
}
