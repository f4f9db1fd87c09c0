/*
 * Fills a panel with the products a recipe needs, then sizes it and places it beside the product
 * it describes. InitRequirments is the entry point. It runs the one-time setup, shows production
 * time or the unlock level, and adds one count card per ingredient to the container. It then calls
 * InitLayout, which positions the panel, trims its size and offsets it. GetSupplyProduct reads the
 * recipe stored by the last InitRequirments call and the cards that call created, so it is only
 * meaningful afterwards.
 */
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.listener.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Time = UnityEngine.Time;
using AllaVex.Engine.UI.Components;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;

namespace AllaVex.Engine.UI.Views.FactoryPanelView
{
    public class RequirmentPanel : UIPanelView
    {
        [SerializeField] private ItemContainer        _requirmentsContainer;
        [SerializeField] private ProductCountCard    _itemPrefab;
        [SerializeField] private TextMeshProUGUI      _productionTimeText;
        [SerializeField] private TextMeshProUGUI      _unlockLevelText;
        [SerializeField] private TextMeshProUGUI      _productNameText;
        [SerializeField] private GameObject           _productionTimeElements;
        [SerializeField] private GameObject           _unlockLevelElements;
        [SerializeField] private GameObject           _requirementsProductsPlane;
        [SerializeField] private GameObject           _leftCorner;
        [SerializeField] private GameObject              _rightCorner;
        [SerializeField] private GameObject              _topLeftCorner;
        [SerializeField] private GameObject _topRightCorner;
        [SerializeField] private TextGameObject _warehouseCounter;

        /// <summary>
        /// Guards OnceInit so the default height is captured and the container is set up just once
        /// per panel.
        /// </summary>
        private bool        _onceInited;
        /// <summary>
        /// Plane the panel is centred on horizontally; set by InitRequirments and read by
        /// SetOffsets.
        /// </summary>
        private GameObject  _productPlane;
        /// <summary>
        /// Height of the requirements plane before any trimming; TrimPanelSize always adds to this
        /// base rather than to the current height.
        /// </summary>
        private float        _defaultHeight;

        public RectTransform  CornerTransform;
        public LayoutElement  RequirementsProductsBG;

        /// <summary>
        /// True only when the recipe has ingredients and the product is unlocked for the player.
        /// </summary>
        private bool _isNeedToShowProducts;
        
        /// <summary>
        /// Recipe last passed to InitRequirments; GetSupplyProduct walks its ingredients.
        /// </summary>
        private IProducingItemData _currentProducingItemData;
        
        /// <summary>
        /// Highest anchored y the panel may sit at when it needs a second row of cards.
        /// </summary>
        [SerializeField] private float _maxPositionY;

        [SerializeField] private float _minXPosition;
        [SerializeField] private float _maxXPosition;

        [SerializeField] private float _minPanelSize;

        /// <summary>
        /// Extra width added to the summed card widths.
        /// </summary>
        [SerializeField] private float _borders;

        private LayoutElement _prefabLayout;

        private LayoutElement _panelLayout;

        [SerializeField]
        private UnityEngine.UI.Extensions.FlowLayoutGroup _flowLayout;

        [Inject] public IProductTextureContainer jProductTextureContainer { get; set; }
        [Inject] public ICityPopulation          jCityPopulation { get; set; }
        [Inject] public IPlayerProfile          jPlayerProfile { get; set; }
        [Inject] public IProductsData jProductsData { get; set; }

        /// <summary>
        /// Runs at the start of every InitRequirments call. It re-reads the layout elements each
        /// time but leaves the rest to the guarded OnceInit.
        /// </summary>
        private void Initialize()
        {
            _prefabLayout = _itemPrefab.GetComponent<LayoutElement>();
            _panelLayout = _requirementsProductsPlane.GetComponent<LayoutElement>();

            OnceInit();
        }

        /// <summary>
        /// The default height must be read here, before TrimPanelSize ever writes preferredHeight.
        /// Reading it later would make the panel grow on each call.
        /// </summary>
        public void OnceInit()
        {
            if (!_onceInited)
            {
                _defaultHeight = _panelLayout.preferredHeight;
                _requirmentsContainer.InstaniteContainer(_itemPrefab, 0);
                _onceInited = true;
            }
        }

        public bool IsNeedToShowProducts
        {
            get { return _isNeedToShowProducts; }
            private set { _isNeedToShowProducts = value; }
        }

        /// <summary>
        /// Returns the card of the first ingredient that the player has fewer of than required and
        /// whose product has a category with Value 1. Returns null if no ingredient matches or no
        /// card exists for it. Example: with 2 of 5 required units in stock and a matching
        /// category, that ingredient's card is returned.
        /// </summary>
        public GameObject GetSupplyProduct()
        {
            foreach (var incomingProduct in _currentProducingItemData.IncomingProducts)
            {
                if (jPlayerProfile.PlayerResources.GetProductCount(incomingProduct.Key) >= incomingProduct.Value)
                    continue;
		
                var product = jProductsData.GetProduct(incomingProduct.Key);
                
                if(!product.ProductCategories.Exists(id => id.Value == 1))
                    continue;

                var productCard =
                    _requirmentsContainer.CurrentItems.Find(
                            item =>
                            {
                                var card = item as ProductCountCard;
                                return card != null && card.Product.ProductTypeID == incomingProduct.Key;
                            }) as
                        ProductCountCard;

                if(productCard != null)
                    return productCard.gameObject;
            }

            return null;
        }

        /// <summary>
        /// Returns false if a card could not be created (layout is then skipped) or if any card's
        /// Initialize reported false. Otherwise it returns true. When the recipe has no ingredients
        /// or the product is locked, no cards are added, the requirements plane is hidden and the
        /// result is true.
        /// </summary>
        public bool InitRequirments(IProducingItemData producingItemData, GameObject productPlane, bool showRequirementsOnLeft,
            Transform bgTransform, bool isAgricultural = false)
        {
            Initialize();

            _currentProducingItemData = producingItemData;

            // Old cards are cleared first so cards from a previous recipe never mix with this one.
            _requirmentsContainer.ClearCurrentItems();
            var producedProduct = jProductsData.GetProduct(producingItemData.OutcomingProducts);
            var requirementsMet = true;

            var productionTime = 0f;
            productionTime = producingItemData.ProducingTime;
                
            _productionTimeText.text = UiUtilities.GetFormattedTimeFromSeconds_M_S(productionTime);

            if (_productNameText != null)
            {
                _productNameText.text = producedProduct.ProductName.ToUpper();
            }

            // UnlockLevel is shown one higher than stored, e.g. a stored 4 displays as "5".
            _unlockLevelText.text = (producedProduct.UnlockLevel + 1).ToString();

            _warehouseCounter.Text.text = jPlayerProfile.PlayerResources.GetProductCount(producedProduct.ProductTypeID).ToString();
            
            // Unlocked means the stored unlock level is not above the player's current level; this
            // flag picks between the time and unlock-level elements.
            var isUnlocked = producedProduct.UnlockLevel <= jPlayerProfile.CurrentLevelData.CurrentLevel;
            
            
            
            _productionTimeElements.SetActive(isUnlocked);
            _unlockLevelElements.SetActive(!isUnlocked);

            if (producingItemData.IncomingProducts == null || producingItemData.IncomingProducts.Count == 0 || !isUnlocked)
            {
                IsNeedToShowProducts = false;
                _requirementsProductsPlane.SetActive(false);
            }
            else
            {
                IsNeedToShowProducts = true;
                _requirementsProductsPlane.SetActive(true);
                foreach (var requiredIngredient in producingItemData.IncomingProducts)
                {
                    var item = _requirmentsContainer.AddItem() as ProductCountCard;

                    if (item == null)
                    {
                        Debug.LogError("Не удалось проинстанировать ProductCountCard объект, возможно он не назначен панели в инспекторе");
                        return false;
                    }

                    var productCardIsInitialized = item.Initialize(jProductsData.GetProduct(requiredIngredient.Key),
                        jProductTextureContainer.GetProductSprite(requiredIngredient.Key),
                        true,
                        jPlayerProfile.PlayerResources.GetProductCount(requiredIngredient.Key),
                        requiredIngredient.Value);

                    if (productCardIsInitialized == false)
                    {
                        requirementsMet = false;
                    }
                }
            }

            // Must be stored before InitLayout, because SetOffsets reads it.
            _productPlane = productPlane;
            
            InitLayout(showRequirementsOnLeft, bgTransform);
            
            
            return requirementsMet;
        }

        /// <summary>
        /// Corners are first chosen by side: left corners when the panel goes right of the plane,
        /// right corners when it goes left. TrimPanelSize must run before SetOffsets, since the
        /// offset uses the trimmed width. SetOffsets then turns off either the lower or the top
        /// pair.
        /// </summary>
        public void InitLayout(bool showRequirementsOnLeft, Transform bgTransform)
        {
            CacheMonobehavior.CachedTransform.position = bgTransform.position;
           
            _leftCorner.SetActive(!showRequirementsOnLeft);
            _topLeftCorner.SetActive(!showRequirementsOnLeft);
            _rightCorner.SetActive(showRequirementsOnLeft);
           _topRightCorner.SetActive(showRequirementsOnLeft);

            TrimPanelSize();

            SetOffsets(showRequirementsOnLeft);
        }

        /// <summary>
        /// More than five cards adds one card height to the default, making room for a second row.
        /// Width counts at most five columns. Example: card width 100, spacing 10 and borders 20
        /// give 3*110+20 = 350 for three cards and 5*110+20 = 570 for seven. Any result below
        /// _minPanelSize is raised to it, including the bare border width with no cards.
        /// </summary>
        public void TrimPanelSize()
        {
            if (_requirmentsContainer.CurrentItems.Count > 5)
            {
                _panelLayout.preferredHeight = _defaultHeight + _prefabLayout.preferredHeight + _flowLayout.SpacingY;
            }
            else
            {
                _panelLayout.preferredHeight = _defaultHeight + _flowLayout.SpacingY;
            }

            var tranzform = (RectTransform) transform;
            var sizeDelta = tranzform.sizeDelta;
            if (_requirmentsContainer.CurrentItems.Count > 5)
            {
                sizeDelta.x = (_prefabLayout.preferredWidth + _flowLayout.SpacingX) * 5 + _borders;
            }
            else
            {
                sizeDelta.x = (_prefabLayout.preferredWidth + _flowLayout.SpacingX) * _requirmentsContainer.CurrentItems.Count + _borders;
            }

            if (sizeDelta.x < _minPanelSize)
            {
                sizeDelta.x = _minPanelSize;
            }

            tranzform.sizeDelta = sizeDelta;
        }

        /// <summary>
        /// Aligns the panel's world x with the product plane. It then shifts it sideways by half
        /// its own width plus three corner widths. Example: width 350 and corner width 20 give an
        /// offset of 175+60 = 235, subtracted for left and added for right.
        /// </summary>
        public void SetOffsets(bool isLeft)
        {
            //centering panel with product plane
            var position = transform.position;
            position.x = _productPlane.transform.position.x;
            transform.position = position;

            //setting panel to left or right of product plane
            var rectPosition = (RectTransform) transform;
            var pos = rectPosition.anchoredPosition;
            var offset = rectPosition.sizeDelta.x * 0.5f +
                         ((RectTransform) CornerTransform.transform).sizeDelta.x * 3;
            if (isLeft)
            {
                pos.x -= offset;
            }
            else
            {
                pos.x += offset;
            }

            //lower corners check
            if (_requirmentsContainer.CurrentItems.Count > 5 && pos.y > _maxPositionY)
            {
                pos.y = _maxPositionY;
                _leftCorner.SetActive(false);
                _rightCorner.SetActive(false);
            }
            else
            {
                _topLeftCorner.SetActive(false);
                _topRightCorner.SetActive(false);
            }

            rectPosition.anchoredPosition = pos;
        }
     }
}
