/*
 * A drag-and-drop UI item for one slot of a food supply. SetProduct binds it to a slot item and
 * shows the product sprite. A loaded slot gets a ready mark; an unloaded one gets an
 * owned/required counter whose background switches between the enough and not-enough sprites. Only
 * unloaded slots can be dragged, and a drag scales the item up, then back to one at the end.
 * SetEmpty unbinds the slot and hides the enclosing object.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Extensions.ProductionPanel;

using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;

using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AllaVex.GameLogic.FoodSupply
{
    public class DraggableSupplyFoodItem : HoverDraggableItem
    {
        #region SerializedFields

        [SerializeField]
        private GameObject _backgroundHighlight = null;

        [SerializeField]
        private TextMeshProUGUI _productCounterText = null;

        [SerializeField]
        private Image _productCounterBack = null;

        [SerializeField]
        private Sprite _productsEnoughCounterSprite = null;

        [SerializeField]
        private Sprite _productsNotEnoughCounterSprite = null;

        [SerializeField]
        private float _scaleTweenDuration = 0.5f;

        [SerializeField]
        private Vector3 _scaleWhenDrag = new Vector3(1.25f, 1.25f, 1.0f);

        [SerializeField]
        private GameObject ReadyMark;

        #endregion

        #region Variables

        private ISupplyFoodSlotItem _supplyFoodSlotItem;
        private int _requiredProductAmount;
        /// <summary>
        /// Written only for unloaded slots in SetProduct; binding a loaded slot keeps whatever
        /// value it had before.
        /// </summary>
        private bool _isProductsEnough = false;

        #endregion

        #region Propeties

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        public Id<ISupplyFoodSlotItem> CurrentSlotID { get; set; }

        public bool IsAllowDrag { get; set; }

        public ISupplyFoodSlotItem SupplyFoodSlotItem
        {
            get
            {
                return _supplyFoodSlotItem;
            }
        }

        public bool IsProductsEnough
        {
            get
            {
                return _isProductsEnough;
            }
        }

        #endregion

        protected override void Start()
        {
            base.Start();
            // The highlight starts hidden whatever its state in the prefab.
            _backgroundHighlight.SetActive(false);
        }

        #region Methods

        public override void SetEmpty()
        {
            base.SetEmpty();

            _supplyFoodSlotItem = null;
            IsAllowDrag = false;

            // Hides the container rather than only this item, falling back to the transform's
            // parent when ParentTransform is not set; SetProduct reactivates the same object.
            if (ParentTransform == null)
                transform.parent.gameObject.SetActive(false);
            else
                ParentTransform.gameObject.SetActive(false);
        }

        public void SetProduct(ISupplyFoodSlotItem supplyFoodSlotItem)
        {
            _supplyFoodSlotItem = supplyFoodSlotItem;
            CurrentSlotID = _supplyFoodSlotItem.SlotID;

            gameObject.SetActive(true);

            if (ParentTransform ==null)
                transform.parent.gameObject.SetActive(true);
            else
                ParentTransform.gameObject.SetActive(true);

            // Read before the branch but used only for the counter of an unloaded slot.
            var currentProductAmount = jPlayerProfile.PlayerResources.GetProductCount(_supplyFoodSlotItem.ProductID);

            if (_supplyFoodSlotItem.IsLoaded)
            {
                IsAllowDrag = false;
                ReadyMark.SetActive(true);
                _productCounterBack.gameObject.SetActive(false);
            }                
            else
            {
                IsAllowDrag = true;
                ReadyMark.SetActive(false);
                _productCounterBack.gameObject.SetActive(true);
                // Example: 3 owned and 5 required reads "3/5" and picks the not-enough sprite; 5
                // or more owned picks the enough sprite.
                _productCounterText.text = currentProductAmount + "/" + _supplyFoodSlotItem.ProductsCount;

                _isProductsEnough = currentProductAmount >= _supplyFoodSlotItem.ProductsCount;

                _productCounterBack.sprite = _isProductsEnough ? _productsEnoughCounterSprite : _productsNotEnoughCounterSprite;
            }

            SetItem(jProductTextureContainer.GetProductSprite(_supplyFoodSlotItem.ProductID), false);
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // A loaded or emptied slot swallows the drag without calling the base handler; OnDrag
            // and OnEndDrag are gated by the same flag.
            if(!IsAllowDrag)
                return;

            base.OnBeginDrag(eventData);

            // Scales to _scaleWhenDrag (1.25 on x and y by default) over _scaleTweenDuration;
            // OnEndDrag tweens back to Vector3.one.
            iTween.ScaleTo(gameObject,_scaleWhenDrag, _scaleTweenDuration);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if(!IsAllowDrag)
                return;

            base.OnEndDrag(eventData);
            iTween.ScaleTo(gameObject,Vector3.one, _scaleTweenDuration);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if(!IsAllowDrag)
                return;

            base.OnDrag(eventData);
        }
        #endregion

    }
}
