using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Bank;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel
{
    /// <summary>
    /// Asks the player, before nano gems are exchanged for a gift card, for the name and the e-mail the card goes to.
    /// Confirm buys the card (<see cref="GiftCardItemView.ConfirmAndPurchase"/>; an empty e-mail buys nothing) and the
    /// popup closes once the purchase is done; cancel closes it.
    /// </summary>
    public class GiftConfirmationPopUp : UIPanelView
    {
        [SerializeField] private TMP_InputField _userNameInput;
        [SerializeField] private TMP_InputField _emailInput;
        [SerializeField] private TextMeshProUGUI _giftQuantityText;
        [SerializeField] private Button _confirmButton;

        private GiftCardItemView _giftCardItemView;

        public void Show(GiftCardItemView giftCardItemView)
        {
            _giftCardItemView = giftCardItemView;

            if (_giftQuantityText != null)
            {
                _giftQuantityText.text = string.Format("${0}", giftCardItemView.Quantity);
            }

            if (_confirmButton != null)
            {
                _confirmButton.interactable = true;
            }

            Show();
        }

        public void OnConfirmButtonClick()
        {
            if (_giftCardItemView == null)
            {
                return;
            }

            var userName = _userNameInput != null ? _userNameInput.text.Trim() : string.Empty;
            var email = _emailInput != null ? _emailInput.text.Trim() : string.Empty;

            if (string.IsNullOrEmpty(email))
            {
                return;
            }

            if (_confirmButton != null)
            {
                _confirmButton.interactable = false;
            }

            _giftCardItemView.ConfirmAndPurchase(userName, email, Hide);
        }

        public void OnCancelButtonClick()
        {
            Hide();
        }

        public override void Hide()
        {
            _giftCardItemView = null;
            base.Hide();
        }
    }
}
