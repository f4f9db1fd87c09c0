/*
 * Shows one finished product floating above the building that made it and turns a tap on it into
 * collecting that product. The indicator takes an instance from the shared item container and
 * calls Init. Init stores the slot and its collaborators, aims the MapObjectLooker at the
 * building, picks an offset, sets the product sprite (or waits for textures to load) and starts a
 * bobbing motion. Collection can start from a tap (UseMineItem or UseFactoryItem) or from
 * CollectProductFromSlotSignal. RemoveProductSlotSignal drops the item without collecting.
 * Instances are pooled: OnPush and OnPop toggle the looker and visibility, and FreeObject returns
 * the item to its pool.
 */
using System.Collections.Generic;

using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;



using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Components;
using AllaVex.Engine.UI.Extensions.MapObjects.Warehouse;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.injector.api;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class ReadyProductItem : UIPanelView, IPullableObject, IPointerClickHandler
{
    /// <summary>
    /// Supplied through Init rather than injected; StartAnimations dispatches both fly-out effects
    /// through it.
    /// </summary>
    private StartUIObjectAnimationSignal _jStartUIObjectAnimationSignal;
    private Image _productImage;

    public GameObject RawImageGameObject;
    public GameObject ButtonTapArea;
    private ItemContainer _itemContainer;

    [SerializeField]
    private Image _outlineProductImage;

    public MapObjectView MapObjectView { get; private set; }
    public Image ProductImage
    {
        get
        {
            // Lazily caches the Image on RawImageGameObject. Sprite assignment, Show and Hide all
            // go through this property.
            if (_productImage == null)
            {
                _productImage = RawImageGameObject.GetComponent<Image>();
            }

            return _productImage;
        }
    }

    /// <summary>
    /// Set by Init; StartMoving reads the bob duration from it.
    /// </summary>
    private IGlobalMapObjectViewSettings _globalMapObjectViewSettings { get; set; }
    [Inject]
    public CollectProductFromSlotSignal jCollectProductFromSlotSignal { get; set; }

    [Inject]
    public RemoveProductSlotSignal jRemoveProductSlotSignal { get; set; }

    [Inject]
    public CollectProductAboveBuildingStartSignal jCollectProductAboveBuildingStartSignal { get; set; }
    [Inject]
    public CollectProductAboveBuildingCompleteSignal jCollectProductAboveBuildingCompleteSignal { get; set; }

    [Inject]
    public IPlayerProfile jPlayerProfile { get; set; }

    [Inject]
    public IPopupManager jPopupManager { get; set; }

    [Inject]
    public SignalShowWarehousePanel jSignalShowWarehousePanel { get; set; }

    [Inject]
    public SignalOnMapObjectUpgradedOnMap jSignalOnMapObjectUpgradedOnMap { get; set; }
    [Inject]
    public IGameManager jGameManger { get; set; }
    [Inject]
    public IProductsData jProductsData { get; set; }

    /// <summary>
    /// Slot currently displayed. Null means the item has been collected or removed, and
    /// WaitUntilProductLoaded and both Use methods stop early on null.
    /// </summary>
    private IProduceSlot _produceSlot;

    public IProduceSlot ProduceSlot
    {
        get { return _produceSlot; }
    }

    public int ProduceSlotId
    {
        // Returns -1 when no slot is held. ReadyProductsIndicator compares this value with
        // incoming slot ids to skip duplicates.
        get { return _produceSlot == null ? -1 : _produceSlot.Id; }
    }

    [PostConstruct]
    public void PostConstruct()
    {
        // Removing each handler before adding it keeps at most one registration per signal,
        // however often PostConstruct runs. These signals are broadcast to every live item, and
        // each handler filters by its own slot.
        jCollectProductFromSlotSignal.RemoveListener(CollectProductFromSlot);
        jCollectProductFromSlotSignal.AddListener(CollectProductFromSlot);

        jRemoveProductSlotSignal.RemoveListener(RemoveProductItem);
        jRemoveProductSlotSignal.AddListener(RemoveProductItem);

        jSignalOnMapObjectUpgradedOnMap.RemoveListener(OnMapObjectUpgrade);
        jSignalOnMapObjectUpgradedOnMap.AddListener(OnMapObjectUpgrade);
    }

    private void OnMapObjectUpgrade(IMapObject mapObjectToUpgrade)
    {
        if (MapObjectView == null)
        {
            return;
        }

        // Reference comparison: only upgrades of this item's own building matter.
        if (mapObjectToUpgrade != MapObjectView.MapObjectModel)
        {
            return;
        }

        MapObjectLooker mapObjectLooker = GetComponent<MapObjectLooker>();
        if (mapObjectLooker != null)
        {
            // Looks the view up again by MapID in the sector's map view, so the looker follows
            // whatever view the map now holds for the upgraded object.
            var mapView = jGameManger.GetMapView(mapObjectToUpgrade.SectorId);
            MapObjectView mapObjectView = mapView.GetMapObjectById(mapObjectToUpgrade.MapID);
            mapObjectLooker.Target = mapObjectView;
        }
    }

    private void CollectProductFromSlot(IProduceSlot produceSlot)
    {
        // Matches the slot by Id and requires warehouse room for the amount; otherwise the item
        // stays on screen.
        if (_produceSlot != null && _produceSlot.Id == produceSlot.Id && _playerResources.IsCanPlaceToWarehouse(_produceSlot.ItemDataIsProducing.Amount))
        {
            // Animations must run before _produceSlot is cleared, because StartAnimations reads
            // the amount from _produceSlot.
            StartAnimations(produceSlot);
            _produceSlot = null;
            _itemContainer.RemoveItem(this);
        }
    }

    private void RemoveProductItem(IProduceSlot produceSlot)
    {
        // Unlike CollectProductFromSlot, this compares slot references, not ids.
        if (produceSlot != _produceSlot)
        {
            return;
        }
    
        _produceSlot = null;
        _itemContainer.RemoveItem(this);
    }

    private SignalOnProductTexturesLoadEnd _signalOnProductTexturesLoadEnd;

    /// <summary>
    /// Call once after taking the item from the container. The sprite, offset and motion are all
    /// set up inside the looker branch, so with a null view or no MapObjectLooker the item gets
    /// none of them.
    /// </summary>
    public void Init(IProduceSlot productInBracket, MapObjectView mapObjectView, IProductTextureContainer productTextureContainer, ItemContainer itemContainer,
        IGlobalMapObjectViewSettings globalMapObjectViewSettings, StartUIObjectAnimationSignal startUIObjectAnimationSignal, IPlayerResources playerResources, SignalOnProductTexturesLoadEnd signalOnProductTexturesLoadEnd)
    {
        _produceSlot = productInBracket;
        _jStartUIObjectAnimationSignal = startUIObjectAnimationSignal;
        _globalMapObjectViewSettings = globalMapObjectViewSettings;
        _productTextureContainer = productTextureContainer;
        _signalOnProductTexturesLoadEnd = signalOnProductTexturesLoadEnd;

        MapObjectView = mapObjectView;
        _itemContainer = itemContainer;

        _playerResources = playerResources;

        if (MapObjectView != null)
        {
            MapObjectLooker mapObjectLooker = GetComponent<MapObjectLooker>();
            if (mapObjectLooker != null)
            {
                mapObjectLooker.Target = MapObjectView;
                mapObjectLooker.Pivot = MapObjectLooker.PivotModes.Random;
                var sprite = _productTextureContainer.GetProductSprite(_produceSlot.ItemDataIsProducing.OutcomingProducts);

                if (sprite != null)
                {
                    ProductImage.sprite = sprite;
                    _outlineProductImage.sprite = sprite;
                }
                else
                {
                    // The sprite is not loaded yet. WaitUntilProductLoaded assigns it when the
                    // textures-loaded signal fires and then unsubscribes.
                    _signalOnProductTexturesLoadEnd.AddListener(WaitUntilProductLoaded);
                }

                // Pivot was set to Random a few lines above, so this branch runs whenever the
                // looker exists.
                if (mapObjectLooker.Pivot == MapObjectLooker.PivotModes.Random)
                {
                    mapObjectLooker.RandomedOffset = SetProductItemPosition();
                }

                // Starts the bob after a random 0–1 s delay, so items created together do not move
                // in step.
                Invoke("StartMoving", Random.Range(0, 1f));
            }
        }
    }

    private void WaitUntilProductLoaded()
    {
        // Unsubscribes even when the slot is gone, so the handler never stays registered after the
        // item is cleared.
        if (_produceSlot == null || _produceSlot.ItemDataIsProducing == null)
        {
            _signalOnProductTexturesLoadEnd.RemoveListener(WaitUntilProductLoaded);
            return;
        }

        var sprite = _productTextureContainer.GetProductSprite(_produceSlot.ItemDataIsProducing.OutcomingProducts);
        ProductImage.sprite = sprite;
        _outlineProductImage.sprite = sprite;
        _signalOnProductTexturesLoadEnd.RemoveListener(WaitUntilProductLoaded);
    }

    private float _movingSpeed;
    /// <summary>
    /// Random offsets fall in the square from -1.2 to 1.2 on x and y.
    /// </summary>
    private const float _maxOffset = 1.2f;
    /// <summary>
    /// Fixed offsets indexed by the slot's position in the building's CurrentProduceSlots; the
    /// first slot sits at the origin.
    /// </summary>
    private readonly List<Vector3> productsPositionsList = new List<Vector3>
    {
        new Vector3(0f, 0f, 0f),
        new Vector3(0.6f, 0.4f, 0.0f),
        new Vector3(0.9f, -0.8f, 0.0f),
        new Vector3(-0.2f, -0.9f, 0.0f),
        new Vector3(-1.2f, -0.1f, 0.0f),
        new Vector3(-1.4f, 0.9f, 0.0f),
        new Vector3(-0.7f, 1.3f, 0.0f),
        new Vector3(0.2f, 1.5f, 0.0f),
        new Vector3(1.2f, 1f, 0.0f),
        new Vector3(1.9f, 0.1f, 0.0f),
        new Vector3(2.3f, -0.7f, 0.0f),
        new Vector3(2.5f, -1.4f, 0.0f),
        new Vector3(2.3f, -1.9f, 0.0f),
        new Vector3(1.6f, -2.1f, 0.0f),
        new Vector3(1f, -2.3f, 0.0f),
        new Vector3(0.1f, -2.1f, 0.0f),
        new Vector3(-0.6f, -1.4f, 0.0f),
    };
    private IPlayerResources _playerResources;
    private IProductTextureContainer _productTextureContainer;

    /// <summary>
    /// Finds the slot whose ItemDataIsProducing is the same reference as this item's. For example,
    /// the third slot gives index 2, which gives (0.9, -0.8, 0). When the slot is not found or its
    /// index is 17 or more, the offset is random. Buildings that are not production buildings get
    /// zero. The item is also moved to first sibling, so it draws beneath later siblings.
    /// </summary>
    private Vector3 SetProductItemPosition()
    {
        IProductionBuilding productionBuilding = MapObjectView.MapObjectModel as IProductionBuilding;
        if (productionBuilding == null)
        {
            return Vector3.zero;
        }

        var slotIndex = productionBuilding.CurrentProduceSlots.FindIndex(s => s.ItemDataIsProducing != null && s.ItemDataIsProducing == _produceSlot.ItemDataIsProducing);
        Vector3 result = slotIndex < 0 || slotIndex >= productsPositionsList.Count ? SetRandomProductPosition() : productsPositionsList[slotIndex];

        gameObject.transform.SetAsFirstSibling();
        return result;
    }

    private Vector3 SetRandomProductPosition()
    {
        return new Vector3(Random.Range(-_maxOffset, _maxOffset), Random.Range(-_maxOffset, _maxOffset), 0);
    }

    public void StartMoving()
    {
        // Adds 0.17 upward with a ping-pong loop, so the image moves between rest and +0.17, with
        // each leg taking the configured time.
        iTween.MoveAdd(RawImageGameObject,
           iTween.Hash("name", "MoveUpDown", "amount", new Vector3(0, 0.17f, 0), "time", _globalMapObjectViewSettings.MotionReadyProductMoveUpDownTime,
               "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
    }

    public System.Object Clone()
    {
        // Pool factory hook: Instantiate copies this component's game object.
        return Instantiate(this);
    }

    public IObjectsPull pullSource { get; set; }

    public void OnPop()
    {
        enabled = true;
        // Reverses OnPush: re-enables the component, the looker and the image.
        CacheMonobehavior.GetCacheComponent<MapObjectLooker>().enabled = true;
        Show();
    }

    public void OnPush()
    {
        enabled = false;
        var mapObjectLooker = CacheMonobehavior.GetCacheComponent<MapObjectLooker>();
        mapObjectLooker.enabled = false;
        // Clearing the target leaves a pooled item holding no reference to a building view.
        mapObjectLooker.Target = null;
        Hide();
    }

    public void FreeObject()
    {
        // Without a pool source, nothing happens; the object is neither hidden nor destroyed.
        if (pullSource != null)
        {
            pullSource.PushInstance(this);
        }
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }

    public override void Hide()
    {
        base.Hide();
        ProductImage.enabled = false;
    }

    public override void Show()
    {
        base.Show();
        ProductImage.enabled = true;
    }

    /// <summary>
    /// Scans the container for the first ReadyProductItem on a factory with the same MapID and uses
    /// that one, which may be a different item from the one tapped. The same scan then runs for
    /// mines. Each tap collects at most one product, and nothing happens for buildings that are
    /// neither.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        var currentProductionFactoryModel = MapObjectView.MapObjectModel as IFactoryObject;
        if (currentProductionFactoryModel != null)
        {
            foreach (IPullableObject item in _itemContainer.CurrentItems)
            {
                var productItem = item as ReadyProductItem;
                if (productItem != null)
                {
                    var itemFactoryModel = productItem.MapObjectView.MapObjectModel as IFactoryObject;
                    if (itemFactoryModel != null && itemFactoryModel.MapID == currentProductionFactoryModel.MapID)
                    {
                        productItem.UseFactoryItem();
                        return;
                    }
                }
            }
        }

        var currentMineModel = MapObjectView.MapObjectModel as IMineObject;
        if (currentMineModel != null)
        {
            foreach (IPullableObject item in _itemContainer.CurrentItems)
            {
                var productItem = item as ReadyProductItem;
                if (productItem != null)
                {
                    var itemMineModel = productItem.MapObjectView.MapObjectModel as IMineObject;
                    if (itemMineModel != null && itemMineModel.MapID == currentMineModel.MapID)
                    {
                        productItem.UseMineItem();
                        return;
                    }
                }
            }
        }
    }

    public void UseMineItem()
    {
        var factoryModel = MapObjectView.MapObjectModel as IMineObject;
        // Skips an item with no slot, with no product, or on a building that is not a mine.
        if (factoryModel == null || _produceSlot == null || _produceSlot.ItemDataIsProducing == null)
        {
            return;
        }

        // While the slot awaits a server response, repeated taps are ignored.
        if (_produceSlot.IsWaitingResponse)
        {
            return;
        }

        if (!jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(_produceSlot.ItemDataIsProducing.Amount))
        {
            // When the warehouse is full, the item stays. Confirming the popup opens the warehouse
            // panel.
            jPopupManager.Show(new NotEnoughSpacePopupSettings(), result =>
            {
                if (result == PopupResult.Ok)
                {
                    jSignalShowWarehousePanel.Dispatch(true);
                }
            });
            return;
        }

        jCollectProductAboveBuildingStartSignal.Dispatch(_produceSlot);
        StartAnimations(_produceSlot);
        // The item leaves the container before shipping, so the animations and removal do not wait
        // for the ship callback.
        _itemContainer.RemoveItem(this);

        var shippedSlot = _produceSlot;
        // The callback works on the captured slot: it clears the slot's product and then announces
        // completion.
        factoryModel.ShipProduct(shippedSlot.Id, (slot) =>
        {
            shippedSlot.ItemDataIsProducing = null;
            jCollectProductAboveBuildingCompleteSignal.Dispatch(shippedSlot);
        });
    }

    /// <summary>
    /// Same flow as UseMineItem, but for factory buildings through IFactoryObject.ShipProduct.
    /// </summary>
    public void UseFactoryItem()
    {
        var factoryModel = MapObjectView.MapObjectModel as IFactoryObject;
        if (factoryModel == null || _produceSlot == null || _produceSlot.ItemDataIsProducing == null)
        {
            return;
        }

        if (_produceSlot.IsWaitingResponse)
        {
            return;
        }

        if (!jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(_produceSlot.ItemDataIsProducing.Amount))
        {
            jPopupManager.Show(new NotEnoughSpacePopupSettings(), result =>
            {
                if (result == PopupResult.Ok)
                {
                    jSignalShowWarehousePanel.Dispatch(true);
                }
            });
            return;
        }

        jCollectProductAboveBuildingStartSignal.Dispatch(_produceSlot);
        StartAnimations(_produceSlot);
        _itemContainer.RemoveItem(this);

        var shippedSlot = _produceSlot;
        factoryModel.ShipProduct(shippedSlot.Id, (slot) =>
        {
            shippedSlot.ItemDataIsProducing = null;
            jCollectProductAboveBuildingCompleteSignal.Dispatch(shippedSlot);
        });
    }

    private void StartAnimations(IProduceSlot produceSlot)
    {
        // Experience is the product's ExperienceUp times the amount; for example, 5 per unit × 3
        // units gives 15.
        var experienceForItem = jProductsData.GetProduct(produceSlot.ItemDataIsProducing.OutcomingProducts).ExperienceUp * produceSlot.ItemDataIsProducing.Amount;
        // Two effects start from the item's position: one flies the product sprite and amount to
        // the warehouse, and one flies the experience text without a sprite.
        _jStartUIObjectAnimationSignal.Dispatch(transform.position, FlyDestinationType.Warehouse, ProductImage.sprite, _produceSlot.ItemDataIsProducing.Amount.ToString());
        _jStartUIObjectAnimationSignal.Dispatch(transform.position, FlyDestinationType.Experience, null, experienceForItem.ToString());
    }
}
