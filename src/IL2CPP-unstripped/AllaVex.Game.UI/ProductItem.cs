/*
 * Pooled list cell for a product that shows its icon and a ready or not-ready background and turns
 * pointer and long-press input into signals. A long press dispatches OnLongPress and shows the
 * check mark, and releasing the pointer hides it again. When the item goes back to the pool,
 * OnPush hides the check mark, drops the icon and removes every signal listener. Whoever takes the
 * item next must subscribe again and call SetProduct.
 */
namespace AllaVex.Engine.UI.Components
{
    using Assets.LanraRa.Utilities.Pulls;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
    using strange.extensions.signal.impl;
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class ProductItem : GameObjectPullable, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
    {
        [SerializeField]
        private UnityEngine.UI.Image _productIcon;
        [SerializeField]
        private GameObject _checkMark;
        [SerializeField]
        private UnityEngine.UI.Image _productBackImage;
        [SerializeField]
        private UnityEngine.UI.Image _productInnerBackImage;
        [SerializeField]
        private Sprite _readyBackSprite;
        [SerializeField]
        private Sprite _notReadyBackSprite;
        [SerializeField]
        private Sprite _readyInnerBackSprite;
        [SerializeField]
        private Sprite _notReadyInnerBackSprite;
        /// <summary>
        /// Optional; without this component no long-press signal is ever dispatched.
        /// </summary>
        private LongPressEventTrigger _longPress;
        public Signal<ProductItem> OnLongPress = new Signal<ProductItem>();
        public Signal SignalOnPointerDown = new Signal();
        public Signal SignalOnPointerUp = new Signal();

        protected virtual void Awake()
        {
            this._longPress = base.GetComponent<LongPressEventTrigger>();
            if (this._longPress != null)
            {
                this._longPress.onLongPress.AddListener(new UnityAction(this.OnLongPressCallback));
            }
        }

        private void OnLongPressCallback()
        {
            // Listeners run before the check mark appears.
            this.OnLongPress.Dispatch(this);
            if (this._checkMark != null)
            {
                this._checkMark.SetActive(true);
            }
        }

        public override void OnPush()
        {
            if (this._checkMark != null)
            {
                this._checkMark.SetActive(false);
            }
            // _productIcon must be assigned, unlike _checkMark, which is null-checked. Product is
            // not reset and keeps its previous value until SetProduct runs.
            this._productIcon.sprite = null;
            // Listeners are cleared before the base push so that handlers from the previous use
            // cannot fire on the reused item.
            this.OnLongPress.RemoveAllListeners();
            this.SignalOnPointerDown.RemoveAllListeners();
            this.SignalOnPointerUp.RemoveAllListeners();
            base.OnPush();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            this.SignalOnPointerDown.Dispatch();
        }

        /// <summary>
        /// Hides the check mark on every release, whether or not a long press happened.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            this.SignalOnPointerUp.Dispatch();
            if (this._checkMark != null)
            {
                this._checkMark.SetActive(false);
            }
        }

        public void SetProduct(Product product, Sprite icon)
        {
            // Both arguments are required; when a check throws, the previous product and icon stay
            // in place.
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            if (icon == null)
            {
                throw new ArgumentNullException("icon");
            }
            this.Product = product;
            this._productIcon.sprite = icon;
        }

        /// <summary>
        /// True selects the ready pair of sprites for both back images; false selects the not-ready
        /// pair.
        /// </summary>
        public void SetProductBack(bool state)
        {
            if (state)
            {
                this._productBackImage.sprite = this._readyBackSprite;
                this._productInnerBackImage.sprite = this._readyInnerBackSprite;
            }
            else
            {
                this._productBackImage.sprite = this._notReadyBackSprite;
                this._productInnerBackImage.sprite = this._notReadyInnerBackSprite;
            }
        }

        public AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product Product { get; private set; }
    }
}
