/*
 * Shows one producible item in a production panel and lets it be dragged only while it has product
 * data and is available. SetProduct shows the parent slot and stores the data. It also greys out
 * and locks items not available by level, sets the sprite and the owned-count badge, and fills the
 * requirements panel. While the item is pressed, Update shows the requirements panel and
 * background highlight if the pointer stays within a quarter of the slot width of the slot centre,
 * and hides them once it moves farther. Drag begin and end scale the item up and back with iTween.
 * Pointer up hides the panel and highlight and dispatches the injected pointer-up signal.
 */
using AllaVex.Engine.UI.Views.FactoryPanelView;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.UI.Extensions.ProductionPanel;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;

public class DraggableProductItem : HoverDraggableItem
{
    [SerializeField]
    private Material _grayMat;
    [SerializeField]
    private GameObject _lockedProductImage;
    public RequirmentPanel RequirmentPanel;
    public GameObject BackGroundHighLight;
    public bool ShowRequirementsOnLeft = false;
    [SerializeField]
    private GameObject _counterGameObject;
    [SerializeField]
    private TextMeshProUGUI _productCounter;
    [SerializeField]
    private Image _productCounterBack;
    [SerializeField]
    private Sprite _lessThanRequiredBackgr;
    [SerializeField]
    private Sprite _equalToRequiredBackgr;

    /// <summary>
    /// The distance from the slot centre beyond which Update hides the requirements panel. Start
    /// sets it to a quarter of the parent rect's width, for example 50 for a slot 200 wide.
    /// </summary>
    protected float DontShowRequirmentsRange;

    [SerializeField]
    private float _scaleTweenDuration = 0.5f;

    [SerializeField]
    private Vector3 _scaleWhenDrag = new Vector3(1.25f, 1.25f, 1.0f);

    private IProducingItemData _producingItemData;
    private CacheMonobehavior _bgCacheMonobehaviour;
    private bool _isAgricultural;

    public Signal<Vector3, IProducingItemData> OnDragSignal = new Signal<Vector3, IProducingItemData>();

    [Inject]
    public IProductTextureContainer jProductTextureContainer { get; set; }

    [Inject]
    public ICityPopulation jCityPopulation { get; set; }

    [Inject]
    public IPlayerProfile jPlayerProfile { get; set; }

    [Inject]
    public IProductsData jProductsData { get; set; }

    [Inject]
    public SignalOnProductDragPointerUp jSignalOnProductDragPointerUp { get; set; }

    /// <summary>
    /// Holds the result of RequirmentPanel.InitRequirments. SetProduct refreshes it, and so does
    /// Update each time it reopens the panel.
    /// </summary>
    public bool IsProductsEnoughtForProduction { get; private set; }

    public IProducingItemData ProducingItemData
    {
        get { return _producingItemData; }
    }


    /// <summary>
    /// Set by SetProduct from availableByLevel. The drag handlers return early while it is false.
    /// </summary>
    public bool IsAvailable { get; set; }


    public CacheMonobehavior BGCacheMonobehavior
    {
        // Wraps whatever the parent is at first access and keeps it, even if the item is later
        // moved under another parent.
        get { return _bgCacheMonobehaviour ?? (_bgCacheMonobehaviour = new CacheMonobehavior(transform.parent)); }
    }

    protected override void Start()
    {
        base.Start();
        // ParentTransform is assigned in base.Start, so that call must come first.
        DontShowRequirmentsRange = ParentTransform.GetComponent<RectTransform>().rect.size.x*0.25f;

        if (RequirmentPanel != null)
        {
            RequirmentPanel.Hide();
        }

        if (BackGroundHighLight != null)
        {
            BackGroundHighLight.SetActive(false);
        }
    }

    public void Hide()
    {
        gameObject.transform.parent.gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.transform.parent.gameObject.SetActive(true);
    }

    public override void SetEmpty()
    {
        base.SetEmpty();

        _producingItemData = null;

        // Deactivates the slot and removes the listeners of the three base signals, so a refilled
        // slot starts without old subscribers. OnDragSignal listeners are not removed.
        if(ParentTransform == null)
            transform.parent.gameObject.SetActive(false);
        else ParentTransform.gameObject.SetActive(false);

        OnItemClickSignal.RemoveAllListeners();
        OnDragStartedSignal.RemoveAllListeners();
        OnDragEndedSignal.RemoveAllListeners();
    }

    public override void Update()
    {
        base.Update();

        // Nothing to show for an empty slot or when no press is active.
        if (_producingItemData == null)
            return;

        if (!IsDragNow)
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            // Example: with a slot 200 wide the range is 50, so a pointer 60 from the slot centre
            // hides the panel and one 40 away shows it.
            bool tooFarFromCenter = Vector3.Distance(ParentTransform == null ? transform.parent.position : ParentTransform.position, Input.mousePosition) > DontShowRequirmentsRange;

            if (tooFarFromCenter)
            {
                if (RequirmentPanel != null && RequirmentPanel.gameObject.activeInHierarchy)
                {
                    RequirmentPanel.Hide();
                }

                if (BackGroundHighLight != null)
                {
                    BackGroundHighLight.SetActive(false);
                }
            }
            else
            {
                // Moving the parent to the last sibling draws the slot above its neighbours.
                transform.parent.SetAsLastSibling();

                if (RequirmentPanel != null)
                {
                    // The panel is filled only on the frame it becomes visible, not on every
                    // frame.
                    if (!RequirmentPanel.gameObject.activeInHierarchy)
                    {
                        RequirmentPanel.Show();
                         IsProductsEnoughtForProduction = RequirmentPanel.InitRequirments(_producingItemData,
                        BackGroundHighLight, ShowRequirementsOnLeft, BGCacheMonobehavior.CachedTransform, _isAgricultural);
                    }

                    if (BackGroundHighLight != null)
                    {
                        BackGroundHighLight.SetActive(true);
                    }
                }
            }
        }
    }

    public void SetProduct(IProducingItemData producingItemData, bool availableByLevel = true, bool isAgricultural = false)
    {
        if (producingItemData != null)
        {
            if(ParentTransform == null)
                transform.parent.gameObject.SetActive(true);
            else ParentTransform.gameObject.SetActive(true);

            _producingItemData = producingItemData;
            _isAgricultural = isAgricultural;
            IsAvailable = availableByLevel;
            // A null material restores the default look, and unavailable items get the grey
            // material.
            ItemImage.material = availableByLevel ? null : _grayMat;

            if (_lockedProductImage != null)
            {
                _lockedProductImage.SetActive(!availableByLevel);
                // Moving the lock image to the last sibling draws it above the slot's other
                // children.
                _lockedProductImage.transform.SetAsLastSibling();
            }

            // Unavailable items are also drawn at half alpha.
            SetItem(jProductTextureContainer.GetProductSprite(producingItemData.OutcomingProducts), !IsAvailable);

			IsProductsEnoughtForProduction = RequirmentPanel.InitRequirments(_producingItemData, BackGroundHighLight, ShowRequirementsOnLeft, BGCacheMonobehavior.CachedTransform, _isAgricultural);

            if (_counterGameObject != null)
			{
				// The counter appears only for items available by level and shows the player's
				// current stock of the output product.
				_counterGameObject.SetActive(availableByLevel);
				SetProductCounter(jPlayerProfile.PlayerResources.GetProductCount(producingItemData.OutcomingProducts));
			}
        }
    }

    private void SetProductCounter(int current)
    {
        _productCounter.text = current.ToString();
        // A count of zero or less uses the less-than-required background, and 1 or more uses the
        // other one. For example, 0 shows "0" on the less-than-required sprite.
        _productCounterBack.sprite = current <= 0 ? _lessThanRequiredBackgr : _equalToRequiredBackgr;
    }


    public override void OnDrag(PointerEventData eventData)
    {
        if (!IsDragNow)
            return;

        // Empty or unavailable items never move.
        if (ProducingItemData == null || !IsAvailable)
        {
            return;
        }

        base.OnDrag(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (ProducingItemData == null || !IsAvailable)
        {
            return;
        }
        base.OnBeginDrag(eventData);

        // Scales to 1.25 by default over 0.5 seconds, and OnEndDrag scales it back to one.
        iTween.ScaleTo(gameObject, _scaleWhenDrag, _scaleTweenDuration);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (ProducingItemData == null || !IsAvailable)
        {
            return;
        }
        base.OnEndDrag(eventData);
        iTween.ScaleTo(gameObject, Vector3.one, _scaleTweenDuration);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (RequirmentPanel != null)
        {
            RequirmentPanel.Hide();
        }


        jSignalOnProductDragPointerUp.Dispatch();

        if(BackGroundHighLight != null)
            BackGroundHighLight.SetActive(false);
    }

    private void OnApplicationPause(bool paused)
    {
        // On pause while active, a synthetic pointer up hides the panel and highlight and clears
        // IsDragNow, so no press stays active through the pause.
        if (!paused || !this.gameObject.activeSelf)
            return;

        OnPointerUp(new PointerEventData(null));
    }
}
