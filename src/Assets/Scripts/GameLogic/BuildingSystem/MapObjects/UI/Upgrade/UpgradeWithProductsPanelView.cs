/*
 * Runs the upgrade panel for one map building, where the player drags required products into slots
 * until every slot is filled and the building upgrades. Initialize or Init stores the building and
 * redraws the slots, the progress bar and the population reward. A drop on the receiver goes
 * through ObjectReceived, which checks stock and may ask through a popup before calling
 * PushProduct. PushProduct spends the products locally, plays feedback signals and tells the
 * server. The server callback then either upgrades the building and hides the panel, or calls Init
 * again to redraw progress. Show must run before drops are handled, because it subscribes
 * ObjectReceived to the receiver.
 */
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.Engine.UI.Components;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;


namespace AllaVex.GameLogic.Upgrade
{
    public class UpgradeWithProductsPanelView : UIPanelView
    {
        #region Injects
        
        [Inject] public IPopupManager jPopupManager { get; set; }
        [Inject] public IMapObjectsGenerator jMapObjectsGenerator { get; set; }

        [Inject] public IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public IServerCommunicator jServerCommunicator { get; set; }
        [Inject] public IDebug jDebug { get; set; }
        [Inject] public IProductsData jProductsData { get; set; }
        
        [Inject] public StartSpendedProductsAnimationSignal jStartSpendedProductsAnimationSignal { get; set; }
        [Inject] public SingalSetActiveBuildingStatesAttentionView jSingalSetActiveBuildingStatesAttentionView { get; set; }
        [Inject] public SignalOnUpgradeProductPushed jSignalOnUpgradeProductPushed { get; set; }
        #endregion

        #region SerializeFields
        
        [SerializeField] private List<DraggableUpgradeItem> _upgradeItems;
        [SerializeField] private TextMeshProUGUI _buildingNameText;
        [SerializeField] private HorizontalProgressBar _upgradeProgressBar;
        [SerializeField] private Text _upgradeProgressBarText;
        [SerializeField] private GameObject _rewardsLayout;
        [SerializeField] private Text _rewardPopulationText;
        [SerializeField] private GameObject _rewardPopulationLayout;
        [SerializeField] private Text _rewardTaxesText;
        [SerializeField] private GameObject _rewardTaxesLayout;
        [SerializeField] private DragReceiver _dragReceiver;
        [SerializeField] private Image _dragReceiverImage;
        [SerializeField] private PriceButton _priceButton;

        #endregion

        public List<DraggableUpgradeItem> UpgradeItems
        {
            get
            {
                return _upgradeItems;
            }
        }
        
        public DragReceiver DragReceiver
        {
            get
            {
                return _dragReceiver;
            }
        }
        
        /// <summary>
        /// Building set by Init. Show, ObjectReceived, PushProduct and the refresh button all read
        /// it, so Init must have run before they are used.
        /// </summary>
        private IMapBuilding _currentBuilding;

        public override void Show()
        {
            base.Show();

            // Show sends false to the building attention views while the panel is open, and Hide
            // sends true again.
            jSingalSetActiveBuildingStatesAttentionView.Dispatch(false);
            // The listener is removed before it is added, so calling Show repeatedly still leaves
            // only one ObjectReceived subscription.
            _dragReceiver.jSignalOnDragObjectPutted.RemoveListener(ObjectReceived);
            _dragReceiver.jSignalOnDragObjectPutted.AddListener(ObjectReceived);
        }
        
        public override void Initialize(object parameters)
        {
            base.Initialize(parameters);

            // Any parameter that is not an IMapBuilding leaves the panel showing whatever Init
            // last drew.
            var building = parameters as IMapBuilding;
            if (building != null) { Init(building); }
        }
        
        public override void Hide()
        {
            base.Hide();

            jSingalSetActiveBuildingStatesAttentionView.Dispatch(true);
            _dragReceiver.jSignalOnDragObjectPutted.RemoveListener(ObjectReceived);
        }

        private void AddListeners()
        {
        }

        /// <summary>
        /// Handles a drop onto the receiver. Only DraggableUpgradeItem drops are handled; any other
        /// draggable is ignored.
        /// </summary>
        public void ObjectReceived(IDraggableItem receivedObject, DragReceiver sender)
        {
            DraggableUpgradeItem item = receivedObject as DraggableUpgradeItem;

            if (item == null)
            {
                return;
            }

            int productCount = jPlayerProfile.PlayerResources.GetProductCount(item.CurrentProductForUpgrade.ProductID);

            // Single-entry price of the slot's product id mapped to its required count. The same
            // dictionary feeds both the shortage popup and the spend animation.
            Dictionary<Id<Product>, int> productsPrice = new Dictionary<Id<Product>, int>
                {
                    {item.CurrentProductForUpgrade.ProductID, item.CurrentProductForUpgrade.ProductsCount}
                };

            // For example, if the slot needs 5 and the player has 3, the shortage popup opens and
            // PushProduct runs only if it returns Ok. With 5 or more in stock, the push happens at
            // once.
            if (productCount < item.CurrentProductForUpgrade.ProductsCount)
            {
                Price price = new Price()
                {
                    PriceType = PriceType.OnlyResources,
                    ProductsPrice = productsPrice
                };

                jPopupManager.Show(new NotEnoughResourcesPopupSettings(price),
                    (success) =>
                    {
                        if (success == PopupResult.Ok)
                        {
                            PushProduct(item, productsPrice);
                        }
                    });

                return;
            }

            PushProduct(item, productsPrice);
        }

        private void OnDragStartedCallback()
        {
            // The receiver image catches raycasts only while an item is being dragged, so it does
            // not block other clicks the rest of the time.
            _dragReceiverImage.raycastTarget = true;
        }

        private void OnDragEndedCallback()
        {
            _dragReceiverImage.raycastTarget = false;
        }

        public void OnRefreshButtonPressed()
        {
            // For example, with a refresh price of 10 and 4 hard currency, the else branch shows
            // the shortage popup with the missing amount, 6.
            if (_currentBuilding.PriceForRefresh <= jPlayerProfile.PlayerResources.HardCurrency)
            {
                jPopupManager.Show(new PurchaseByPremiumPopupSettings(_currentBuilding.PriceForRefresh),
                    (result) =>
                    {
                        if (result == PopupResult.Ok)
                        {
                            // Init is attached once before the refresh is requested, so the panel
                            // redraws with the new product list when the building raises its
                            // change event. AddOnce keeps repeated refreshes from stacking
                            // handlers.
                            _currentBuilding.EventOnProductsForUpgradeChanged.AddOnce(Init);
                            _currentBuilding.RefreshProductsForUpgrade();
                        }
                    });
            }
            else
            {
                jPopupManager.Show(new NotEnoughMoneyPopupSettings(PriceType.OnlyHard, _currentBuilding.PriceForRefresh - jPlayerProfile.PlayerResources.HardCurrency));
            }
        }

        /// <summary>
        /// The product is marked loaded and removed from the player's stock before the server is
        /// called. The UI therefore updates immediately rather than waiting for the reply.
        /// </summary>
        public void PushProduct(DraggableUpgradeItem draggableUpgradeItem, Dictionary<Id<Product>, int> productsPrice)
        {
            draggableUpgradeItem.CurrentProductForUpgrade.IsLoaded = true;
            jPlayerProfile.PlayerResources.RemoveProduct(draggableUpgradeItem.CurrentProductForUpgrade.ProductID, draggableUpgradeItem.CurrentProductForUpgrade.ProductsCount);

            // The spend animation starts at the building's screen position, which comes from its
            // map view on the building's sector projected through the main camera.
            jStartSpendedProductsAnimationSignal.Dispatch(Camera.main.WorldToScreenPoint(jGameManager.GetMapView(_currentBuilding.SectorId).GetMapObjectById(_currentBuilding.MapID).transform.position), productsPrice);
            jSignalOnUpgradeProductPushed.Dispatch();

            jServerCommunicator.PushUpgradeProduct(_currentBuilding.GetMapIDString, draggableUpgradeItem.CurrentProductForUpgrade.ProductID, () =>
            {
                // Slots that hold no product count as done. The building upgrades only when every
                // slot is empty or loaded; otherwise Init redraws the panel with the new progress.
                if (_upgradeItems.All(item => item.CurrentProductForUpgrade == null || item.CurrentProductForUpgrade.IsLoaded))
                {
                    jGameManager.GetMap(_currentBuilding.SectorId).UpgradeObject(_currentBuilding.MapID, true);
                    Hide();
                }
                else
                {
                    Init(_currentBuilding);
                }
            });
        }
        
        /// <summary>
        /// Rebuilds the whole panel from the building's current state. It is safe to call
        /// repeatedly, and PushProduct and the refresh flow do exactly that.
        /// </summary>
        public void Init(IMapBuilding mapBuilding)
        {
            _currentBuilding = mapBuilding;

            bool hasReward = false;

            _priceButton.Price = mapBuilding.PriceForRefresh;

            // Both reward rows are reset first. Only the population row can be switched back on
            // below; the taxes row stays hidden.
            _rewardPopulationLayout.SetActive(false);
            _rewardTaxesLayout.SetActive(false);

            IDwellingHouseMapObject currentHouse = _currentBuilding as IDwellingHouseMapObject;
            // A reward is shown only for upgradable dwelling houses. For example, a current
            // maximum population of 20 and 30 at the next level's model gives "+10".
            if(currentHouse != null && currentHouse.IsUpgradable)
            {
                IDwellingHouseMapObject upgradedHouse = jMapObjectsGenerator.GetMapObjectModel(_currentBuilding.ObjectTypeID, _currentBuilding.Level + 1) as IDwellingHouseMapObject;
                
                int newPopAfterUpgrade = upgradedHouse.MaxPopulation - currentHouse.MaxPopulation;
                if(newPopAfterUpgrade> 0)
                {
                    hasReward = true;
                    _rewardPopulationLayout.SetActive(true);
                    _rewardPopulationText.text = string.Format("+{0}", newPopAfterUpgrade);
                }
                else
                {
                    _rewardPopulationLayout.SetActive(false);
                    _rewardPopulationText.text = string.Empty;
                }
            }

            // The rewards block is visible only if some reward row was turned on above.
            _rewardsLayout.SetActive(hasReward);

            int loadedCount = 0;
            if(_currentBuilding.ProductsForUpgrade != null && _currentBuilding.ProductsForUpgrade.Count > 0)
            {
                // Slots beyond the number of required products are cleared. Each filled slot gets
                // its drag listeners removed before they are added again, so repeated Init calls
                // keep exactly one subscription per slot.
                for (int i = 0; i < _upgradeItems.Count; i++)
                {
                    if (i < _currentBuilding.ProductsForUpgrade.Count)
                    {
                        if(_currentBuilding.ProductsForUpgrade[i].IsLoaded)
                        {
                            loadedCount++;
                        }
                    
                        _upgradeItems[i].SetProduct(_currentBuilding.ProductsForUpgrade[i]);
                        _upgradeItems[i].OnDragStartedSignal.RemoveListener(OnDragStartedCallback);
                        _upgradeItems[i].OnDragEndedSignal.RemoveListener(OnDragEndedCallback);
                        _upgradeItems[i].OnDragStartedSignal.AddListener(OnDragStartedCallback);
                        _upgradeItems[i].OnDragEndedSignal.AddListener(OnDragEndedCallback);
                    }
                    else
                    {
                        _upgradeItems[i].SetEmpty();
                    }
                }

                // For example, 1 loaded product out of 3 gives a fill of 0.333 and the text "33%".
                float loadedProgress = (float)loadedCount/(float)mapBuilding.ProductsForUpgrade.Count;
                _upgradeProgressBar.FillAmount = loadedProgress;
                _upgradeProgressBarText.text = string.Format("{0}%", Mathf.RoundToInt(loadedProgress * 100));
            }
            else
            {
                // An empty or missing product list clears every slot, shows 0% and logs an error.
                foreach (var item in _upgradeItems)
                {
                    item.SetEmpty();
                }
                
                _upgradeProgressBar.FillAmount = 0;
                _upgradeProgressBarText.text = "0%";
                jDebug.LogError("Error: ProductsForUpgrade = 0, you need to set count products for upgrade buildings in admin panel first");
            }
        }
    }
}
