/*
 * Keeps one floating ReadyProductItem per ready production slot. On the product-ready signal it
 * resolves the map object by id, then its view in the sector map. It stops if either is missing or
 * if that slot id is already shown; otherwise it takes an item from the container and initialises
 * it. Map initialisation clears all items, and the construct-controller state hides the whole
 * indicator while it is true. The listeners added in PostConstruct are removed in OnDestroy.
 */
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;

using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;

using strange.extensions.injector.api;

using System.Linq;

using UnityEngine;
using Assets.LanraRa.Utilities;

public class ReadyProductsIndicator : UIPanelView
{
    public ReadyProductItem ReadyProductItem;
    public ItemContainer ItemContainer;

    [Inject]
    public IDebug jDebug { get; set; }

    [Inject]
    public IGameManager jGameManager { get; set; }

    [Inject]
    public ProductReadySignal jProductReadySignal { get; set; }

    [Inject]
    public IProductTextureContainer jProductTextureContainer { get; set; }

    [Inject]
    public IGlobalMapObjectViewSettings jGlobalMapObjectViewSettings { get; set; }

    [Inject]
    public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

    [Inject]
    public SignalOnInitMap jSignalOnInitMap { get; set; }

    [Inject]
    public virtual IPlayerProfile jPlayerProfile { get; set; }

    [Inject]
    public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }

    [Inject]
    public SignalOnProductTexturesLoadEnd jSignalOnProductTexturesLoadEnd { get; set; }

    protected override void Awake()
    {
        base.Awake();
        // Prepares the container to produce items from the ReadyProductItem template before any
        // product arrives.
        ItemContainer.InstaniteContainer(ReadyProductItem, 0);
    }

    [PostConstruct]
    public void PostConstruct()
    {
        jProductReadySignal.AddListener(OnProductReady);
        jSignalOnInitMap.AddListener(ClearContainer);
        jSignalOnConstructControllerChangeState.AddListener(OnConstructControllerChangeState);
    }

    public void ClearContainer(ICityMap data)
    {
        ItemContainer.ClearCurrentItems();
    }

    private void OnProductReady(IProduceSlot produceSlot, Id<IMapObject> mapObjectId)
    {
        IMapObject mapObjectToAdd = jGameManager.CurrentUserCity.GetMapObjectInCityByID(mapObjectId);

        if (mapObjectToAdd == null)
        {
            return;
        }

        var mapView = jGameManager.GetMapView(mapObjectToAdd.SectorId);
        MapObjectView mapObjectView = mapView.GetMapObjectById(mapObjectToAdd.MapID);

        if (mapObjectView == null)
        {
            return;
        }

        // Casts every container item to ReadyProductItem. Matching by slot id means repeated ready
        // signals for the same slot do not stack items.
        if (ItemContainer.CurrentItems.Any(item => ((ReadyProductItem)item).ProduceSlotId == produceSlot.Id))
        {
            return;
        }

        // A null result from AddItem skips Init, so no item is shown.
        ReadyProductItem newSlot = ItemContainer.AddItem() as ReadyProductItem;
        if (newSlot != null)
        {
            newSlot.Init(produceSlot, mapObjectView, jProductTextureContainer, ItemContainer,
                jGlobalMapObjectViewSettings, jStartUIObjectAnimationSignal, jPlayerProfile.PlayerResources,jSignalOnProductTexturesLoadEnd);
        }
    }

    private void OnConstructControllerChangeState(bool state)
    {
        // The indicator is visible only while the state is false.
        gameObject.SetActive(!state);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregisters so that a destroyed indicator no longer receives these signals.
        jProductReadySignal.RemoveListener(OnProductReady);
        jSignalOnInitMap.RemoveListener(ClearContainer);
        jSignalOnConstructControllerChangeState.RemoveListener(OnConstructControllerChangeState);
    }
}
