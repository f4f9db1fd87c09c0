/*
 * Shows what a locked map building needs before it can be repaired, and carries out the repair.
 * Init either shows a level gate or picks a product list based on which business sectors the
 * player has, then hands that list to FillItems, which builds one card per product. The repair
 * button checks the player's resources against the cached list, spends them and calls DoRepair,
 * which sends the server request and unlocks the building locally at once. Show subscribes to
 * signals that close the panel or refresh the cards, and Hide unsubscribes them.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using strange.extensions.injector.api;
using TMPro;
using UnityEngine.UI;

public class RepairBuildingPanel : UIPanelView
{
    [Inject] public SignalOnBuildingRepaired jSignalOnBuildingRepaired { get; set; }
    [Inject] public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }
    [Inject] public SignalPreloaderCloudShowEnded jSignalPreloaderCloudShowEnded { get; set; }
    [Inject] public SignalOnGroundTap jSignalOnGroundTap { get; set; }
    [Inject] public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }
    [Inject] public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }

    [Inject] public IPlayerProfile jPlayerProfile { get; set; }
    [Inject] public IPopupManager jPopupManager { get; set; }
    [Inject] public IProductsData jProductsData { get; set; }
    [Inject] public IServerCommunicator jServerCommunicator { get; set; }
    [Inject] public IProductTextureContainer jProductTextureContainer { get; set; }
    [Inject] public IInjectionBinder jInjectionBinder { get; set; }
    [Inject] public IBuildingsUnlockData jBuildingsUnlockData { get; set; }
    [Inject] public SignalOnProductsStateChanged jSignalOnProductsStateChanged { get; set; }
    [Inject] public SignalOnRepairBuildingAction jSignalOnRepairBuildingAction { get; set; }
    
    public ItemContainer RequirementsContainer;
    public ProductCountCard ProductCountCard;
    public TextMeshProUGUI BuildingTitle;
    public Button RepairButton;
    public TextValueObject WillBeAvailableText;
    public IMapBuilding BuildingToUnlock { get; set; }

    /// <summary>
    /// Cached requirement list, reused by UpdateItems to redraw the cards and by the repair button
    /// to build the price. When it is null or empty, the repair costs nothing.
    /// </summary>
    private List<IProductsToUnlockItem> _productsList = new List<IProductsToUnlockItem>();

    public override void Show()
    {
        base.Show();
        // Ground taps, construct-controller state changes and the end of the preloader cloud all
        // close the panel. Hide removes exactly these listeners, so a Show followed by a Hide
        // leaves no subscriptions behind.
        jSignalOnGroundTap.AddListener(Hide);
        jSignalOnConstructControllerChangeState.AddListener(Hide);
        jSignalPreloaderCloudShowEnded.AddListener(Hide);
        // Any change in product counts redraws the cards, so the owned amounts on them stay
        // current while the panel is open.
        jSignalOnProductsStateChanged.AddListener(UpdateItems);
    }

    public override void Hide()
    {
        jSignalOnGroundTap.RemoveListener(Hide);
        jSignalOnConstructControllerChangeState.RemoveListener(Hide);
        jSignalPreloaderCloudShowEnded.RemoveListener(Hide);
        jSignalOnProductsStateChanged.RemoveListener(UpdateItems);
        base.Hide();
    }
    
    /// <summary>
    /// Overload taking a flag. It ignores the flag and closes the panel the same way as the
    /// parameterless Hide.
    /// </summary>
    public void Hide(bool state)
    {
        Hide();
    }

    public void Init(IMapBuilding buildingToUnlock)
    {
        BuildingToUnlock = buildingToUnlock;
        BuildingTitle.text = BuildingToUnlock.Name;

        // Level gate: it applies only when the building type has an unlock level and the player is
        // below it. In that case the requirements and the repair button are hidden and the
        // availability text is shown instead.
        if (jBuildingsUnlockData.UnlockLevels.TryGetValue(BuildingToUnlock.ObjectTypeID, out var levelToUnlock) &&
            jPlayerProfile.CurrentLevelData.CurrentLevel < levelToUnlock)
        {
            RequirementsContainer.gameObject.SetActive(false);
            WillBeAvailableText.gameObject.SetActive(true);
            // Shows the stored unlock level plus one. For example, a stored level of 5 with the
            // player at level 3 displays "6".
            WillBeAvailableText.Value = (jBuildingsUnlockData.UnlockLevels[BuildingToUnlock.ObjectTypeID] + 1).ToString();
            RepairButton.gameObject.SetActive(false);
        }
        else
        {
            WillBeAvailableText.gameObject.SetActive(false);
            RepairButton.gameObject.SetActive(true);
            var isAgroAvailable = jPlayerProfile.AvailableBusinessSectors
                                      .Find(id => id.Value == (int) BusinessSectorsTypes.Farm) != null;
            var isHeavyAvailable = jPlayerProfile.AvailableBusinessSectors
                                       .Find(id => id.Value == (int) BusinessSectorsTypes.HeavyIndustry) != null;

            // A building with no ProductsToUnlock gets an empty requirement list. Otherwise the
            // list depends on the sectors the player has: both sectors, farm only, or heavy
            // industry only. If the player has neither sector, FillItems is not called, and the
            // container and _productsList keep whatever the previous Init left.
            if (BuildingToUnlock.ProductsToUnlock == null)
            {
                FillItems(null);
            }
            else if (isAgroAvailable && isHeavyAvailable)
            {
                FillItems(BuildingToUnlock.ProductsToUnlock.ProductsForBoth);
            }
            else if (isAgroAvailable)
            {
                FillItems(BuildingToUnlock.ProductsToUnlock.ProductsForFarm);
            }
            else if (isHeavyAvailable)
            {
                FillItems(BuildingToUnlock.ProductsToUnlock.ProductsForHeavy);
            }
        }
    }

    public void FillItems(List<IProductsToUnlockItem> productsList)
    {
        _productsList = productsList;
        // The card template is instantiated into the container only once. The container is then
        // cleared on every call, so repeated refreshes replace the cards instead of adding to
        // them.
        if (!RequirementsContainer.IsInstantiateed)
        {
            RequirementsContainer.InstaniteContainer(ProductCountCard, 0);
        }

        RequirementsContainer.ClearCurrentItems();

        // An empty list hides the requirements area altogether.
        if (_productsList == null || _productsList.Count == 0)
        {
            RequirementsContainer.gameObject.SetActive(false);
            return;
        }

        RequirementsContainer.gameObject.SetActive(true);

        foreach (var productsItem in _productsList)
        {
            if (RequirementsContainer.AddItem() is ProductCountCard productCountCard)
            {
                var product = jProductsData.GetProduct(productsItem.ProductID);

                // Each card receives the product, its sprite, the amount the player owns and the
                // amount required.
                productCountCard.Initialize(product, jProductTextureContainer.GetProductSprite(productsItem.ProductID),
                    true, jPlayerProfile.PlayerResources.GetProductCount(productsItem.ProductID), productsItem.Count);

                // The listeners are removed before they are added, so a card that gets refilled
                // never ends up with duplicate handlers.
                productCountCard.SignalOnSelected.RemoveListener(OnSelectItemSignal);
                productCountCard.SignalOnSelected.AddListener(OnSelectItemSignal);

                productCountCard.SignalOnHideTooltip.RemoveListener(OnHideItemSignal);
                productCountCard.SignalOnHideTooltip.AddListener(OnHideItemSignal);
            }
        }
    }

    /// <summary>
    /// The payload of changed counts is ignored. The cards are rebuilt in full from the cached
    /// list.
    /// </summary>
    private void UpdateItems(Dictionary<Id<Product>, int> data)
    {
        FillItems(_productsList);
    }

    private void OnHideItemSignal()
    {
        jSignalOnNeedToHideTooltip.Dispatch();
    }

    private void OnSelectItemSignal(TooltipData tooltipData)
    {
        // Only product-item tooltips get a go-to action, and that action closes this panel. Other
        // tooltip types are forwarded unchanged.
        switch (tooltipData.Type)
        {
            case TooltipType.ProductItems:
                tooltipData.OnGoToClickAction = Hide;
                break;
            default:
                break;
        }

        jSignalOnNeedToShowTooltip.Dispatch(tooltipData);
    }

    public void OnRepairBuildingButtonClick()
    {
        if (_productsList != null && _productsList.Count > 0)
        {
            // Turns the requirements into a product-to-count map. A ProductID that appears twice
            // in the list would make ToDictionary throw.
            var productsPrace = _productsList.ToDictionary(product => product.ProductID,
                product => product.Count);

            // The price uses resources only, with soft and hard currency set to zero.
            var price = new Price
            {
                SoftPrice = 0, HardPrice = 0, PriceType = PriceType.OnlyResources, ProductsPrice = productsPrace
            };

            var isEnoughResources = jPlayerProfile.PlayerResources.IsEnoughtForBuy(price);

            if (isEnoughResources)
            {
                // The resources are spent locally before the repair request is sent.
                jPlayerProfile.PlayerResources.BuyItem(price);
                DoRepair();
            }
            else
            {
                // If the player confirms the popup with Ok, the whole click is run again.
                // Resources are checked afresh, so the popup reappears if they are still short.
                jPopupManager.Show(new NotEnoughResourcesPopupSettings(price),
                    result =>
                    {
                        if (result == PopupResult.Ok)
                        {
                            OnRepairBuildingButtonClick();
                        }
                    });
            }
            return;
        }

        // Reached only when there are no requirements, in which case the repair is free.
        DoRepair();
    }

    public void DoRepair()
    {
        // Local state changes right away without waiting for the server. The repaired signal is
        // raised only later, from OnServerConfirmedRepair. Clearing ProductsToUnlock means a later
        // Init of the same building shows no requirements.
        jServerCommunicator.RepairBuilding(BuildingToUnlock.MapID, OnServerConfirmedRepair);
        jSignalOnRepairBuildingAction.Dispatch(BuildingToUnlock);
        BuildingToUnlock.IsLocked = false;
        BuildingToUnlock.ProductsToUnlock = null;
        Hide();
    }

    /// <summary>
    /// Server callback for the repair request. It reports the building's type and map ID as
    /// BuildingToUnlock holds them when the callback runs.
    /// </summary>
    public void OnServerConfirmedRepair()
    {
        jSignalOnBuildingRepaired.Dispatch(BuildingToUnlock.ObjectTypeID, BuildingToUnlock.MapID);
    }
}
