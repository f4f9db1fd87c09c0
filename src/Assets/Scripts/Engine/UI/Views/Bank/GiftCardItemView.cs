/*
 * A view for one gift card offer. It shows the player's gems against the price, switches between
 * an enough-gems and a not-enough-gems state, and passes the purchase to its model. UpdateItem
 * must run before CardType, CountryCode or ConfirmAndPurchase are used, since they all read the
 * stored model. A click dispatches SignalOnPurchaseGiftCard with the view itself, and a listener
 * later calls ConfirmAndPurchase with the user's name and email. When the model reports success,
 * the caller's callback runs and then SignalOnBankItemPurchased is dispatched. Update toggles the
 * beams effect each frame from the item's horizontal position on screen.
 */
using System;
using Assets.LanraRa.Utilities.Pulls;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.UI.Views.Bank {
    public class GiftCardItemView : GameObjectPullable {
        public SignalOnBankItemPurchased SignalOnBankItemPurchased = new SignalOnBankItemPurchased();

        [SerializeField]
        private GameObject _enoughGemsState;

        [SerializeField]
        private GameObject _notEnoughGemsState;

        [SerializeField]
        private Image _enoughCardImage;

        [SerializeField]
        private GameObject _beams;

        [SerializeField]
        private TextMeshProUGUI _gemsCountText;

        [SerializeField]
        private HorizontalProgressBar _progressBar;

        [SerializeField]
        private Sprite _amazonCardSprite;

        [SerializeField]
        private Sprite _visaCardSprite;
       
        [SerializeField]
        protected TextMeshProUGUI GiftQuantityAmazon;

        [SerializeField]
        protected TextMeshProUGUI GiftQuantityVisa;

        [SerializeField]
        private GameObject _collectButton;

        private int _quantity;
        private IGiftCardItem _model;

        private readonly SignalOnPurchaseGiftCardClick _signalOnPurchaseGiftCardClick = new SignalOnPurchaseGiftCardClick();

        [SerializeField]
        private float minBeamsX;

        [SerializeField]
        private float maxBeamsX;

        private Camera _cachedCamera;

        public string Quantity
        {
            get { return _quantity.ToString(); }
        }

        public int PurchaseCostHard { get; private set; }

        public CardType CardType
        {
            get { return _model.Type; }
        }

        public string CountryCode
        {
            get { return _model.CountryCode; }
        }

        public SignalOnPurchaseGiftCardClick SignalOnPurchaseGiftCard
        {
            get { return _signalOnPurchaseGiftCardClick; }
        }

        public Camera CachedCamera
        {
            // Camera.main is looked up lazily and cached. While it returns null, the ?? operator
            // retries the lookup on every access.
            get { return _cachedCamera ?? (_cachedCamera = Camera.main); }
        }

        public void Update()
        {
            // transform.position is passed as a screen point, so x comes out in viewport units,
            // where 0 to 1 spans the screen width for on-screen points.
            var normalizedScreenPosition = CachedCamera.ScreenToViewportPoint(transform.position);
            // The beams show only while x lies within [minBeamsX, maxBeamsX]. With 0.1 and 0.9, x
            // = 0.05 hides them and x = 0.5 shows them. The activeInHierarchy checks skip
            // SetActive calls that would not change anything.
            if (normalizedScreenPosition.x < minBeamsX)
            {
                if (_beams.activeInHierarchy) _beams.SetActive(false);
            }
            else if (normalizedScreenPosition.x > maxBeamsX)
            {
                if (_beams.activeInHierarchy) _beams.SetActive(false);
            }
            else if (!_beams.activeInHierarchy) _beams.SetActive(true);
        }

        public void UpdateItem(int currentGemsCount, int gemsPrice, int quantity, IGiftCardItem itemModel)
        {
            PurchaseCostHard = gemsPrice;
            _quantity = quantity;
            _model = itemModel;

            // For example, 120 gems owned against a price of 500 shows "120/500".
            _gemsCountText.text = currentGemsCount + "/" + gemsPrice;
            // The float cast stops integer division, so 120/500 gives 0.24 instead of 0. A price
            // of 0 gives Infinity, or NaN when both are 0, because float division does not throw.
            _progressBar.FillAmount = (float)currentGemsCount / gemsPrice;

            // Only Amazon and Visa are handled. Any other type throws, but only after the price,
            // text, progress bar and model have already been updated.
            switch (_model.Type)
            {
                case CardType.Amazon:
                    // The quantity is shown as a dollar amount, so 25 becomes "$25".
                    GiftQuantityAmazon.text = string.Format("${0}", _quantity);
                    GiftQuantityAmazon.gameObject.SetActive(true);
                    GiftQuantityVisa.gameObject.SetActive(false);
                    _enoughCardImage.sprite = _amazonCardSprite;
                    break;
                case CardType.Visa:
                    GiftQuantityVisa.text = string.Format("${0}", _quantity);
                    GiftQuantityAmazon.gameObject.SetActive(false);
                    GiftQuantityVisa.gameObject.SetActive(true);
                    _enoughCardImage.sprite = _visaCardSprite;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The collect button is visible only in the enough-gems state.
        /// </summary>
        public void EnableEnoughGemsState(bool isEnable)
        {
            _enoughGemsState.SetActive(isEnable);
            _notEnoughGemsState.SetActive(!isEnable);
            _collectButton.SetActive(isEnable);
        }

        /// <summary>
        /// A null or empty email returns silently, and so does a call made before UpdateItem has
        /// set a model. On success the caller's callback runs before the purchase signal, which
        /// carries a label such as "Buy $25".
        /// </summary>
        public virtual void ConfirmAndPurchase(string userName, string email, Action successCallback)
        {
            if (string.IsNullOrEmpty(email))
                return;

            if (_model != null)
            {
                _model.BuyBundle(userName, email, () =>
                {
                    successCallback.Invoke();
                    SignalOnBankItemPurchased.Dispatch(string.Format("Buy ${0}", Quantity));
                });
            }
        }

        /// <summary>
        /// The view passes itself, so the listener can read CardType, CountryCode, Quantity and
        /// PurchaseCostHard from it.
        /// </summary>
        public void OnPurchaseHandle()
        {
            _signalOnPurchaseGiftCardClick.Dispatch(this);
        }
    }
}
