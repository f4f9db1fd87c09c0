/*
 * A pooled list entry for one map object: it shows the building's sprite and title and, while
 * selected, a scrollable list of SlotItem children for its production slots. UpdateItem stores the
 * data sources and the object, then resets the entry to the deselected state and rebuilds the
 * slots. Later rebuilds and added items reuse those stored sources, so UpdateItem must run before
 * selection or slot changes. OnBackgroundClick toggles selection, and selecting shows the slot
 * container, rebuilds the slots, then sets the arrows and title style. Each slot item's signals
 * are re-dispatched with this entry attached, or sent as tooltip signals. When a factory slot
 * finishes, the next producing slot is added at the top.
 */
using System;
using System.Linq;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.Engine.UI.Components;
using AllaVex.Engine.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Crystals.Impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AllaVex.GameLogic.BuildingSystem.Products.Models;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using strange.extensions.signal.impl;

using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

public class ProductionBuildingItem : GameObjectPullable
{
    private CacheMonobehavior _cacheMonobehavior;

    /// <summary>
    /// Created on first access and reused afterward.
    /// </summary>
    public CacheMonobehavior CacheMonobehavior => _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));

    public IMapObject CurrentMapObject { get; private set; }

    public bool IsSelected { get; private set; }

    /// <summary>
    /// Set as the scroll velocity on an arrow click. Up uses the positive value and down uses the
    /// negated value.
    /// </summary>
    [SerializeField]
    private float _scrollVelocityByButton = 1500f;

    /// <summary>
    /// Both arrows appear only when the selected entry holds more slot items than this count.
    /// </summary>
    [SerializeField]
    private int _visibleSlotsCount = 4;

    [SerializeField]
    private Sprite _activeBuildingBackground;

    [SerializeField]
    private Sprite _unactiveBuildingBackground;

    [SerializeField]
    private GameObject _activeBuildingContainer;

    [SerializeField]
    private GameObject _unactiveBuildingContainer;

    [SerializeField]
    private TightPackedImage _activeBuildingImage;

    [SerializeField]
    private TightPackedImage _unactiveBuildingImage;

    [SerializeField]
    private TextMeshProUGUI _buildingTitle;

    [SerializeField]
    private Image _buildingBackground;

    [SerializeField]
    private Image _underBuildingImage;

    [SerializeField]
    private SlotItem _slotItemPrefab;

    [SerializeField]
    private Color _activeHeaderColor = Color.white;

    [SerializeField]
    private Color _notActiveHeaderColor;

    [SerializeField]
    private ItemContainer _slotItemContainer;

    [SerializeField]
    private Button _topArrow;

    [SerializeField]
    private Button _bottomArrow;

    [SerializeField]
    private ScrollRect _scroll;

    [SerializeField]
    private Material _defaultFontMaterial = null;

    [SerializeField]
    private Material _activeFontMaterial = null;

    private SignalOnNeedToShowTooltip _signalOnNeedToShowTooltip;
    private SignalOnNeedToHideTooltip _signalOnNeedToHideTooltip;

    private AtlasSprite _currnetBuildingAtlasSprite = null;

    private IProductTextureContainer _productTextureContainer;

    private ISkipIntervalsData _skipData;

    private IProductsData _productsData;

    public Signal<ProductionBuildingItem, IProduceSlot, Vector3> OnCollectClickSignal = new Signal<ProductionBuildingItem, IProduceSlot, Vector3>();
    public Signal<ProductionBuildingItem, IProduceSlot> OnSkipProductionClickSignal = new Signal<ProductionBuildingItem, IProduceSlot>();
    public Signal<ProductionBuildingItem> OnSelectionChangedSignal = new Signal<ProductionBuildingItem>();
    public Signal<ProductionBuildingItem> OnGoToManufactureSignal = new Signal<ProductionBuildingItem>();

    private void Awake()
    {
        if (_activeBuildingBackground == null)
        {
            throw new NullReferenceException("Active building background sprite is null!");
        }

        if (_unactiveBuildingBackground == null)
        {
            throw new NullReferenceException("Unactive building background sprite is null!");
        }

        if (_unactiveBuildingContainer == null)
        {
            throw new NullReferenceException("Unctive building container is null!");
        }

        if (_activeBuildingImage == null)
        {
            throw new NullReferenceException("Active building image is null!");
        }

        if (_unactiveBuildingImage == null)
        {
            throw new NullReferenceException("Unactive building image is null!");
        }

        if (_buildingTitle == null)
        {
            throw new NullReferenceException("Building title text is null!");
        }

        if (_buildingBackground == null)
        {
            throw new NullReferenceException("Building background image is null!");
        }

        if (_underBuildingImage == null)
        {
            throw new NullReferenceException("Under building image is null!");
        }

        if (_slotItemPrefab == null)
        {
            throw new NullReferenceException("Slot item prefab is null!");
        }

        if (_slotItemContainer == null)
        {
            throw new NullReferenceException("Slot item container is null!");
        }

        if (_topArrow == null)
        {
            throw new NullReferenceException("Top arrow item is null!");
        }

        if (_bottomArrow == null)
        {
            throw new NullReferenceException("Bottom arrow item is null!");
        }

        if (_scroll == null)
        {
            throw new NullReferenceException("Scroll item is null!");
        }

        // The container is given the slot prefab before any slot is added. The scroll listener
        // keeps the arrows' interactable state in step with the scroll position.
        _slotItemContainer.InstaniteContainer(_slotItemPrefab, 0);
        _scroll.onValueChanged.AddListener(OnScrollItemChanged);
    }

    /// <summary>
    /// Throws ArgumentException for a null map object, and checks no other argument. Deselect runs
    /// first so an entry reused from the pool starts collapsed. Both building images get the same
    /// sprite, chosen by object type and level.
    /// </summary>
    public void UpdateItem(IMapObject mapObject, IBuildingsIconsManager buildingsIconsManager, IProductTextureContainer productTextureContainer, IProductsData productsData, ISkipIntervalsData skipData)
    {
        if (mapObject == null)
        {
            throw new ArgumentException("mapObject is null!");
        }

        _productTextureContainer = productTextureContainer;
        _skipData = skipData;
        _productsData = productsData;
        CurrentMapObject = mapObject;
        _currnetBuildingAtlasSprite = buildingsIconsManager.GetBuildingSprite(mapObject.ObjectTypeID, mapObject.Level);

        Deselect();
        _activeBuildingImage.Image = _unactiveBuildingImage.Image = _currnetBuildingAtlasSprite;

        _buildingBackground.sprite = _unactiveBuildingBackground;
        _buildingTitle.text = CurrentMapObject.Name.ToUpper();
        UpdateSlots();
    }

    /// <summary>
    /// Must be called before any slot tooltip fires, because the tooltip handlers dispatch on these
    /// fields directly.
    /// </summary>
    public void InitTooltipSignals(SignalOnNeedToShowTooltip signalOnNeedToShowTooltip, SignalOnNeedToHideTooltip signalOnNeedToHideTooltip)
    {
        _signalOnNeedToShowTooltip = signalOnNeedToShowTooltip;
        _signalOnNeedToHideTooltip = signalOnNeedToHideTooltip;
    }

    private void SetBuildTitle(bool isEnabled)
    {
        if (isEnabled)
        {
            _buildingTitle.color = _activeHeaderColor;
            _buildingTitle.fontMaterial = _activeFontMaterial;
        }
        else
        {
            _buildingTitle.color = _notActiveHeaderColor;
            _buildingTitle.fontMaterial = _defaultFontMaterial;
        }
    }

    /// <summary>
    /// Listeners are detached before the container is cleared, so old items stop reaching this
    /// entry. Only production buildings get slots, and only slots with an item in production. A
    /// mine shows every such slot. Other buildings show the first slot in order, finished slots and
    /// blue-boosted slots. For slots A (unfinished, 30 s), B (unfinished, 60 s) and C (finished),
    /// the order is A, B, C: A and C are shown, and B is shown only if it is blue-boosted.
    /// </summary>
    public void UpdateSlots()
    {
        foreach (var slotItem in _slotItemContainer.CurrentItems.Cast<SlotItem>())
        {
            RemoveListeners(slotItem);
        }

        _slotItemContainer.ClearCurrentItems();

        if (CurrentMapObject is IProductionBuilding building)
        {
            var isFirstSlot = true;
            var isMine = building is IMineObject;

            foreach (var slot in OrderSlots(building.CurrentProduceSlots).Where(s => s.ItemDataIsProducing != null))
            {
                if (!(isMine || isFirstSlot || slot.IsFinishedProduce || slot.BoostColor == ECrystallColor.CRYSTAL_BLUE))
                {
                    continue;
                }

                var item = _slotItemContainer.AddItem() as SlotItem;
                item.InitializeItem(slot, _productTextureContainer, _productsData, _skipData);
                AddListeners(item);

                // Only an unfinished slot clears the first-slot flag. Finished slots sort last, so
                // the first shown slot is the shortest-running unfinished one whenever one exists.
                if (!slot.IsFinishedProduce)
                {
                    if (isFirstSlot || slot.BoostColor == ECrystallColor.CRYSTAL_BLUE)
                    {
                        isFirstSlot = false;
                    }
                }
            }
        }
    }

    private void AddListeners(SlotItem item)
    {
        item.OnCollectClickSignal.AddListener(OnCollectProduct);
        item.OnSkipProductionClickSignal.AddListener(OnSkipProduction);
        item.OnToolTipShowSignal.AddListener(OnItemLongPress);
        item.OnToolTipHideSignal.AddListener(OnPointerUp);
        item.OnProductionCompleteSignal.AddListener(OnProductionFinished);
    }

    private void RemoveListeners(SlotItem item)
    {
        item.OnCollectClickSignal.RemoveListener(OnCollectProduct);
        item.OnSkipProductionClickSignal.RemoveListener(OnSkipProduction);
        item.OnToolTipShowSignal.RemoveListener(OnItemLongPress);
        item.OnToolTipHideSignal.RemoveListener(OnPointerUp);
        item.OnProductionCompleteSignal.RemoveListener(OnProductionFinished);
    }

    /// <summary>
    /// Returns the non-empty, unfinished slot with the least remaining time, or null when there is
    /// none. CurrentMapObject is cast without a type check.
    /// </summary>
    private IProduceSlot GetFirstProducingSlot()
    {
        var building = CurrentMapObject as IProductionBuilding;
        var slots = building.CurrentProduceSlots.Where(s => s.ItemDataIsProducing != null && !s.IsFinishedProduce).OrderBy(s => s.CurrentProducingTime).ToList();
        if (slots.Count > 0)
        {
            return slots[0];
        }
        return null;
    }

    private void OnItemLongPress(ProductItem pressedItem)
    {
        _signalOnNeedToShowTooltip.Dispatch(new TooltipData() { Type = TooltipType.ProductItems, ProductItem = pressedItem.Product, ItemTransform = pressedItem.transform as RectTransform });
    }

    private void OnPointerUp()
    {
        _signalOnNeedToHideTooltip.Dispatch();
    }

    /// <summary>
    /// Unfinished slots come before finished ones (false sorts before true), and then the shortest
    /// remaining time comes first. The empty-slot and locked tests only break ties between equal
    /// times. For example, times 50 and 20 unfinished plus one finished slot give the order 20, 50,
    /// finished.
    /// </summary>
    private System.Collections.Generic.List<IProduceSlot> OrderSlots(System.Collections.Generic.List<IProduceSlot> currentSlots)
    {
        var currentSlotsOrdered = currentSlots
                                                    .OrderBy(s => s.IsFinishedProduce)
                                                    .ThenBy(s => s.CurrentProducingTime)
                                                    .ThenBy(s => s.ItemDataIsProducing == null)
                                                    .ThenBy(s => !s.IsUnlocked)
                                                    .ToList();

        return currentSlotsOrdered;
    }

    private void OnCollectProduct(IProduceSlot slot, Vector3 position)
    {
        OnCollectClickSignal.Dispatch(this, slot, position);
    }

    private void OnSkipProduction(IProduceSlot slot)
    {
        OnSkipProductionClickSignal.Dispatch(this, slot);
    }

    /// <summary>
    /// Only factories get a new item here. The finished item stays in the list with its own view
    /// already switched, and the arrows are re-evaluated because the count changed.
    /// </summary>
    private void OnProductionFinished(IProduceSlot slot)
    {
        var chechFactory = CurrentMapObject is IFactoryObject;
        if (chechFactory == false) return;
        AddSlotItem();
        SetArrowVisibility();
    }

    private void AddSlotItem()
    {
        var slot = GetFirstProducingSlot();
        if (slot == null)
        {
            return;
        }

        var item = _slotItemContainer.AddItem() as SlotItem;
        // Moves the new item to the top of the container's layout before it is initialized.
        item.transform.SetAsFirstSibling();
        item.InitializeItem(slot, _productTextureContainer, _productsData, _skipData);
        AddListeners(item);
    }

    /// <summary>
    /// Matches by slot reference and refreshes only the first matching item.
    /// </summary>
    public void UpdateSlot(IProduceSlot produceSlot)
    {
        foreach (var item in _slotItemContainer.CurrentItems.Cast<SlotItem>())
        {
            if (item.CurrentSlot == produceSlot)
            {
                item.UpdateSlotState();
                break;
            }
        }
    }

    /// <summary>
    /// Only the first item that holds this slot is removed. Its listeners are detached before the
    /// container takes it back, and the arrows are re-evaluated for the smaller count.
    /// </summary>
    public void RemoveSlot(IProduceSlot slot)
    {
        foreach (var item in _slotItemContainer.CurrentItems.Cast<SlotItem>())
        {
            if (item.CurrentSlot != slot)
            {
                continue;
            }

            RemoveListeners(item);
            _slotItemContainer.RemoveItem(item);
            SetArrowVisibility();
            break;
        }
    }

    public void OnGoToManufacture()
    {
        OnGoToManufactureSignal.Dispatch(this);
    }

    /// <summary>
    /// Acts as a toggle. Clicking a selected entry collapses it and notifies listeners. Otherwise
    /// IsSelected is set before the dispatch, so listeners read the new state.
    /// </summary>
    public void OnBackgroundClick()
    {
        if (IsSelected)
        {
            Deselect();
            OnSelectionChangedSignal.Dispatch(this);
            return;
        }
        _underBuildingImage.material = null;
        _buildingBackground.sprite = _activeBuildingBackground;
        IsSelected = true;
        OnSelectionChangedSignal.Dispatch(this);
        _slotItemContainer.gameObject.SetActive(true);

        _activeBuildingContainer.SetActive(true);
        _unactiveBuildingContainer.SetActive(false);

        // Slots are rebuilt on every selection because they may have changed while the entry was
        // collapsed. Arrow visibility is set afterward, since it depends on the new item count.
        UpdateSlots();
        SetArrowVisibility();
        SetBuildTitle(true);
    }

    /// <summary>
    /// Also called from UpdateItem and OnDisable. It hides the slot container and the arrows, shows
    /// the inactive building view and restores the default title style.
    /// </summary>
    public void Deselect()
    {
        _buildingBackground.sprite = _unactiveBuildingBackground;
        IsSelected = false;
        _slotItemContainer.gameObject.SetActive(false);

        _activeBuildingContainer.SetActive(false);
        _unactiveBuildingContainer.SetActive(true);
        SetBuildTitle(false);
        SetArrowVisibility();
    }

    /// <summary>
    /// A disabled entry always comes back collapsed.
    /// </summary>
    private void OnDisable()
    {
        Deselect();
    }

    private void SetArrowVisibility()
    {
        // For example, with 5 items and a visible count of 4, both arrows show while the entry is
        // selected. With 4 items, or while deselected, both are hidden.
        _topArrow.gameObject.SetActive(IsSelected && _slotItemContainer.CurrentItems.Count > _visibleSlotsCount);
        _bottomArrow.gameObject.SetActive(IsSelected && _slotItemContainer.CurrentItems.Count > _visibleSlotsCount);
    }

    /// <summary>
    /// The ScrollRect reports a normalized y between 0 and 1. The top arrow is disabled once y is
    /// 0.01 or less, and the bottom arrow is disabled once y reaches 1.
    /// </summary>
    private void OnScrollItemChanged(Vector2 position)
    {
        _topArrow.interactable = position.y > 0.01f;
        _bottomArrow.interactable = position.y < 1f;
    }

    /// <summary>
    /// At or past the y = 1 end, the scroll is first moved to 0.99, and then the configured
    /// velocity is applied.
    /// </summary>
    public void UpArrowClick()
    {
        if (_scroll.normalizedPosition.y >= 1f)
        {
            _scroll.normalizedPosition = new Vector2(0, 0.99f);
        }

        _scroll.velocity = new Vector2(0, _scrollVelocityByButton);
    }

    /// <summary>
    /// At or past the y = 0 end, the scroll is first moved to 0.01, and then the negated velocity
    /// is applied.
    /// </summary>
    public void BottomArrowClick()
    {
        if (_scroll.normalizedPosition.y <= 0f)
        {
            _scroll.normalizedPosition = new Vector2(0, 0.01f);
        }

        _scroll.velocity = new Vector2(0, -_scrollVelocityByButton);
    }
}
