/*
 * Drives the mine's building panel: it lists the mine's production slots and the products the
 * player may drag into them, and turns slot clicks and drops into calls on the mine object to
 * start, boost, skip, collect or unlock production. Init must run before Show, because Init stores
 * the mine object that every other method reads. Show, the collect-complete signal and the
 * callbacks passed to the mine's ship and skip calls all end in UpdatePanel, which rebuilds the
 * slot views, refills the product row and recomputes which crystal boosts are blocked. Drag
 * receivers on each slot and on the mine area route drops back here, and a preview slot is shared
 * between the enter and exit handlers. Premium purchases, skips and unlocks each go through a
 * confirmation popup, and their work runs only in the Ok callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI;
using Assets.Scripts.Engine.UI.Components;
using Assets.Scripts.Engine.UI.Views.Bank;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.Engine.UI.Views.UpgradePanel;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Extensions.MapObjects.Warehouse;
using AllaVex.Engine.UI.Views.ProduceSlotView;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Crystals.Impl;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

namespace AllaVex.GameLogic.MinePanel
{
    public class MinePanelView : BuildingPanelView
    {
        #region Signals
        
        /// <summary>
        /// Dispatched when a product item in the row is clicked; the panel also closes the crystal
        /// boost panel at that moment.
        /// </summary>
        public Signal OnProductClickSignal = new Signal();
        
        #endregion

        [Inject] public IPopupManager jPopupManager { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject] public IDebug jDebug { get; set; }

        [Inject]
        public IMapObjectsGenerator jMapObjectsGenerator { get; set; }
        
        [Inject]
        public Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api.IProductsData jProductsData { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }     

        [Inject]
        public ISkipIntervalsData jSkipIntervalsData { get; set; }
        
        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public SignalShowBankPanel jSignalShowBankPanel { get; set; }

        [Inject]
        public SignalOnSkipProduction jSignalOnSkipProduction { get; set; }

        [Inject]
        public CollectProductFromSlotSignal jCollectProductFromSlotSignal { get; set; }
        
        [Inject]
        public CollectProductAboveBuildingStartSignal jCollectProductAboveBuildingStartSignal { get; set; }
        
        [Inject]
        public CollectProductAboveBuildingCompleteSignal jCollectProductAboveBuildingCompleteSignal { get; set; }
        
        [Inject]
        public Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel.SignalShowGemsInfoPanel jSignalShowGemsInfoPanel { get; set; }
        
        [Inject]
        public SignalOnHintButtonClick jSignalOnHintButtonClick { get; set; }
       
        [Inject]
        public SignalShowWarehousePanel jSignalShowWarehousePanel { get; set; }
        
        [Inject]
        public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }

        [Inject]
        public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }
        
        [Inject]
        public IWorldSpaceCanvas jWorldSpaceCanvas { get; set; }
        
        /// <summary>
        /// When set, the next Show first tries to collect finished products instead of only opening
        /// the panel; Show clears it again once nothing more can be collected.
        /// </summary>
        public bool CollectProductsOnShow
        {
            get => _collectProductsOnShow;
            set => _collectProductsOnShow = value;
        }

        /// <summary>
        /// Reads the stored mine object, so it throws if read before Init.
        /// </summary>
        public Id<IBusinessSector> SectorId => _mineObject.SectorId;
        
        private bool _collectProductsOnShow;
        
        /// <summary>
        /// Set from outside and used only by the next and previous mine buttons to switch the panel
        /// to a neighbouring mine.
        /// </summary>
        [NonSerialized]
        public Assets.Scripts.Engine.UI.Extensions.MapObjects.Mines.MinePanelMediator Mediator;

        public ItemContainer SlotsContainer;
        private IMineObject _mineObject;
        public ProduceSlotView SlotPrefab;

        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI DescriptionText;
        public TextMeshProUGUI BuyNewSlotButtonPriceText;
        [SerializeField] private UnityEngine.UI.Image _draggableFieldImage;
        [SerializeField] private GameObject _rightArrow;
        [SerializeField] private LongPressEventTrigger _longPress;
        
        [Tooltip("Предложение купить новый слот")]
        [SerializeField] private GameObject _buyNewSlotPleaseLayout;
        
        // ReSharper disable once InconsistentNaming
        public UnityEngine.UI.Image BoostButtonImage;
        
        /// <summary>
        /// Horizontal anchored position of the bottom button row as laid out, captured once in
        /// PostConstruct so UpdateSlots can restore it after moving the row to zero.
        /// </summary>
        private float _startingXOffset;
        
        public RectTransform BottomButtonsLayout;

        public DragReceiver MineDragReceiver;

        public UnityEngine.UI.Button BoostButton;
        public UnityEngine.UI.Button BuyNewSlotButton;
        public Button UpgradeButton;
        public Button LeftArrowButton;
        public Button RightArrowButton;
        public Button InfoButton;
        
        [SerializeField] private GameObject _upgradeButtonAnimation;

        public ChooseCrystalToBoostPanelDraggable2 ChooseCrystalToBoostPanelDraggable2;
        public RectTransform ChooseCrystalToBoostPanelRectTransform;
        public UnityEngine.RectTransform BoostButtonRectTransform;

        public List<DraggableProductItem> DraggableProductItems;
        
        /// <summary>
        /// Ids of finished slots already shipped during the current collect-on-show pass, so
        /// repeated Show calls do not pick the same slot twice.
        /// </summary>
        private readonly List<int> _slotProduced = new List<int>();
        public AudioClip ProductClickSound;

        public UpgradePanelView UpgradePanel;

        /// <summary>
        /// Slot view currently showing a drag preview, shared by the enter handlers and
        /// DragObjectExit; it stays null while nothing is being previewed.
        /// </summary>
        private AllaVex.Engine.UI.Views.ProduceSlotView.ProduceSlotView _previewSlot;

        /// <summary>
        /// Tracks whether the boost button shows its pressed sprite; OnBoostClick flips it and
        /// HideCrystalsPanel resets it, keeping it in step with the crystal panel.
        /// </summary>
        private bool _isBoostButtonPressed;

        public Sprite BoostButtonPressedSprite;
        
        public Sprite BoostButtonUnpressedSprite;

        public GameObject InfoInner;
        public GameObject SmallBackground;
        public GameObject LargeBackground;

        /// <summary>
        /// Returns true as soon as any current slot view reports Standby and false when the
        /// container is empty. Every item is cast to ProduceSlotView, so the container must hold
        /// only those views.
        /// </summary>
        public bool IsEmptySlotAvailable()
        {
            foreach (var item in SlotsContainer.CurrentItems)
            {
                var slotView = (ProduceSlotView)item;
                if (slotView.CurrentSlotCondition == SlotCondition.Standby)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Captures the starting offset before anything can move the row, then subscribes to the
        /// collect, gems-panel and hint signals and to the long-press trigger for the life of the
        /// panel.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            _startingXOffset = BottomButtonsLayout.anchoredPosition.x;
            
            jCollectProductAboveBuildingStartSignal.AddListener(CollectProductAboveBuildingStarted);
            jCollectProductAboveBuildingCompleteSignal.AddListener(CollectProductAboveBuildingCompleted);
            jSignalShowGemsInfoPanel.AddListener(OnShowGemsInfoPanelSignal);
            jSignalOnHintButtonClick.AddListener(OnHintButtonClickSignal);
            _longPress.onPointerDown.AddListener(OnPointerDownCallback);
        }
        
        public void OnSoftBankButtonClick()
        {
            Hide();
            jSignalShowBankPanel.Dispatch(StartTabType.Soft);
        }
        
        public void OnPremiumBankButtonClick()
        {
            Hide();
            jSignalShowBankPanel.Dispatch(StartTabType.Hard);
        }

        /// <summary>
        /// The long-press trigger is enabled only when no next mine level exists (see Show), so
        /// holding the disabled upgrade button shows the max-level tooltip and hides it again after
        /// two seconds.
        /// </summary>
        private void OnPointerDownCallback()
        {
            jSignalOnNeedToShowTooltip.Dispatch(new TooltipData()
            {
                Type = TooltipType.Simple,
                Message = Singleton<LocalizationMLS>.Instance.GetText("UPGRADE_TOOLTIP_MAX_LVL"),
               ItemTransform = UpgradeButton.transform as RectTransform
            });
            StartCoroutine(TurnOffToolTip());
        }

        public IEnumerator TurnOffToolTip()
        {
            yield return new WaitForSeconds(2);
            jSignalOnNeedToHideTooltip.Dispatch();
        }
        
        /// <summary>
        /// Any hint button click closes the panel, whatever the picked flag says.
        /// </summary>
        private void OnHintButtonClickSignal(bool isPhonePicked)
        {
            Hide();
        }
         
        private void OnShowGemsInfoPanelSignal()
        {
            Hide();
        }
        
        /// <summary>
        /// Disables both the slot's own button and its collect button for the slot whose id
        /// matches, so the product cannot be collected from the panel while collection above the
        /// building is under way. The completion signal then rebuilds the slots through
        /// UpdatePanel.
        /// </summary>
        private void CollectProductAboveBuildingStarted(IProduceSlot produceSlot)
        {
            foreach (ProduceSlotView slotView in SlotsContainer.CurrentItems)
            {
                if (slotView.ProduceSlot.Id == produceSlot.Id)
                {
                    UnityEngine.UI.Button button = slotView.CollectButton;
                    slotView.ThisButton.interactable = button.interactable = false;
                }
            }
        }
        
        private void CollectProductAboveBuildingCompleted(IProduceSlot produceSlot)
        {
            UpdatePanel(produceSlot);
        }

        /// <summary>
        /// The building must be an IMineObject: the cast yields null for any other type, and the
        /// next line reads its name.
        /// </summary>
        public override void Init(IMapBuilding mineObject)
        {
            base.Init(mineObject);
            _mineObject = mineObject as IMineObject;
            TitleText.text = _mineObject.Name.ToUpper();
            DescriptionText.text = _mineObject.Description;
        }

        /// <summary>
        /// With CollectProductsOnShow set, Show looks for the first finished slot not yet shipped
        /// in this pass. If shipping succeeds, its id is recorded and Show returns without opening
        /// the panel. If the warehouse refuses, or no such slot remains, the record is cleared, the
        /// flag is reset and the panel opens as usual.
        /// </summary>
        public override void Show()
        {
            if (CollectProductsOnShow)
            {
                foreach (var slot in _mineObject.CurrentProduceSlots)
                {
                    if (slot.IsFinishedProduce && !_slotProduced.Contains(slot.Id))
                    {
                        if (CollectProducedProduct(slot))
                        {
                            _slotProduced.Add(slot.Id);
                            return;
                        }
                        
                        break;
                    }
                }
                _slotProduced.Clear();
                CollectProductsOnShow = false;
            }

            // The upgrade button is usable only when the generator knows level + 1 for this object
            // type; for example, a level 3 mine with no level 4 data gets a disabled button and an
            // enabled long-press tooltip instead.
            var isUpgradeButtonInteractable = jMapObjectsGenerator
                .IsObjectLevelExists(_mineObject.ObjectTypeID, _mineObject.Level + 1);
            UpgradeButton.interactable = isUpgradeButtonInteractable;
            _longPress.enabled = !isUpgradeButtonInteractable;
            
            base.Show();
            // UpdatePanel runs after base.Show, so the freshly shown panel is filled with current
            // slot and product data.
            UpdatePanel(null);
        }

        /// <summary>
        /// Aligns the crystal choice panel horizontally with the boost button, keeping the panel's
        /// own height and depth, then pushes each crystal colour's blocked flag into it and
        /// refreshes it.
        /// </summary>
        private void UpdateBoosters()
        {
            ChooseCrystalToBoostPanelRectTransform.position = new Vector3(BoostButtonRectTransform.position.x,
                ChooseCrystalToBoostPanelRectTransform.position.y,
                ChooseCrystalToBoostPanelRectTransform.position.z);
            
            ChooseCrystalToBoostPanelDraggable2.BlueIsBlocked = this.IsBlockBoost(ECrystallColor.CRYSTAL_BLUE);
            ChooseCrystalToBoostPanelDraggable2.GreenIsBlocked = this.IsBlockBoost(ECrystallColor.CRYSTAL_GREEN);
            ChooseCrystalToBoostPanelDraggable2.RedIsBlocked = this.IsBlockBoost(ECrystallColor.CRYSTAL_RED);
            
            ChooseCrystalToBoostPanelDraggable2.Refresh();
        }

        /// <summary>
        /// Green and red are left unblocked (false) as long as at least one slot still has
        /// production time left and carries no boost colour (UNDEFINED or NONE). If every such slot
        /// is already boosted, or none has time left, they are blocked. Blue, and any other colour,
        /// always returns true.
        /// </summary>
        private bool IsBlockBoost(ECrystallColor color)
        {
            
            if ((color == ECrystallColor.CRYSTAL_GREEN) || (color == ECrystallColor.CRYSTAL_RED))
            {
                foreach (var slot in _mineObject.CurrentProduceSlots)
                {
                    if (slot.TimeToProduce > 0)
                    {
                        if ((slot.BoostColor == ECrystallColor.UNDEFINED) || (slot.BoostColor == ECrystallColor.NONE))
                        {
                            return false;
                        }
                    }
                }
 
                return true;
            }

            return true;
        }

        public void OnNextMinePressed()
        {
            Mediator.Switch(true);
        }
        /// <summary>
        /// Unity calls this when the panel is deactivated; it closes the tooltip, the crystal panel
        /// and the upgrade arrow so they are not left over the next time the panel opens.
        /// </summary>
        public void OnDisable()
        {
            jSignalOnNeedToHideTooltip.Dispatch();
            HideCrystalsPanel();
            _upgradeButtonAnimation.SetActive(false);
        }
        public void OnPreviousMinePressed()
        {
            Mediator.Switch(false);
        }
        
        private void SwitchMine(Action mediatorSwitchAction)
        {
            mediatorSwitchAction.Invoke();
        }
        
        /// <summary>
        /// Does nothing before Init. Otherwise it refreshes the texts, then rebuilds slots, then
        /// the product row, then the boost blocking, which depends on the slot state the mine
        /// object holds.
        /// </summary>
        public void UpdatePanel(IProduceSlot slot)
        {
            if (_mineObject == null)
            {
                return;
            }
            
            TitleText.text = _mineObject.Name.ToUpper();

            DescriptionText.text = _mineObject.Description;

            UpdateSlots();

            FillProducts();

            UpdateBoosters();
        }
        
        /// <summary>
        /// Fills the draggable product row in the order the mine lists its goods. Products whose
        /// unlock level is above the player's level are skipped; the lowest of those levels is
        /// remembered, starting from 10000 so any real level replaces it, and ties keep the first
        /// one listed. Example: player level 5 and unlock levels 1, 3, 7, 9 give two unlocked
        /// items, then (after the tutorial) the level 7 item shown with false, then empty items.
        /// The right arrow appears only when more than three items were filled.
        /// </summary>
        public void FillProducts()
        {
            var minAvailableLevel = 10000;
            IProducingItemData nearestSeedData = null;
            var index = 0;
            
            foreach (var item in _mineObject.AvaliableProducingGoods)
            {
                var product = jProductsData.GetProduct(item.OutcomingProducts);
                var requiredLevel = product.UnlockLevel;
                   
                if (requiredLevel > jPlayerProfile.CurrentLevelData.CurrentLevel)
                {
                    if (minAvailableLevel > requiredLevel)
                    {
                        minAvailableLevel = requiredLevel;
                        nearestSeedData = item;
                    }
                    continue;
                }
                
                // DraggableProductItems must hold at least as many entries as unlocked products,
                // plus one for the locked preview, or indexing throws.
                DraggableProductItems[index].SetProduct(item, true);
                DraggableProductItems[index].OnItemClickSignal.AddListener(PlayProductClickCallback);
                DraggableProductItems[index].OnDragStartedSignal.AddListener(OnDrugStartedCallback);
                DraggableProductItems[index].OnDragEndedSignal.AddListener(OnDrugEndedCallback);
                ++index;
            }
            
            if (jHardTutorial.IsTutorialCompleted && nearestSeedData != null)
            {
                DraggableProductItems[index].SetProduct(nearestSeedData, false);
                ++index;
            }

            // Clears every remaining entry, so items from a previous mine or level do not stay
            // visible.
            for (var i = index; i < DraggableProductItems.Count; i++)
            {
                DraggableProductItems[i].SetEmpty();
            }

            _rightArrow.SetActive( index > 3 );
        }

        /// <summary>
        /// While a product is being dragged, the drag field image catches raycasts; it stops again
        /// when the drag ends.
        /// </summary>
        private void OnDrugStartedCallback()
        {
            _draggableFieldImage.raycastTarget = true;
        }
        
        private void OnDrugEndedCallback()
        {
            _draggableFieldImage.raycastTarget = false;
        }
        
        private void PlayProductClickCallback()
        {
            OnProductClickSignal.Dispatch();
            HideCrystalsPanel();
        }

        /// <summary>
        /// Функция, обновляющая слоты в окошке
        /// </summary>
        private void UpdateSlots()
        {
            if (_mineObject == null)
            {
                return;
            }
            
            if (!SlotsContainer.IsInstantiateed)
            {
                SlotsContainer.InstaniteContainer(SlotPrefab);
            }
            foreach (ProduceSlotView item in SlotsContainer.CurrentItems)
            {
                item.SignalOnCollect.RemoveListener(CollectProducedProduct);
                item.SignalOnSkip.RemoveListener(OnSkipSlot);
            }
            SlotsContainer.ClearCurrentItems();

            BoostButton.interactable = false;

            // The buy-slot button shows only after the tutorial or at its unlock-second-slot step,
            // and only while AvailableSlotsCount is below MaximalSlotsCount.
            BuyNewSlotButton.gameObject.SetActive((jHardTutorial.IsTutorialCompleted ||
                                                   jHardTutorial.CurrentStep == StepType.UnlockSecondSlotInMine) &&
                                                  _mineObject.AvailableSlotsCount < _mineObject.MaximalSlotsCount);

            // The button row sits at x = 0 while the tutorial is running or once its step is
            // GoInform or later; otherwise it goes back to the offset captured in PostConstruct.
            if (!jHardTutorial.IsTutorialCompleted || jHardTutorial.CurrentStep >= StepType.GoInform )
            {
                BottomButtonsLayout.anchoredPosition = new Vector2(0 , BottomButtonsLayout.anchoredPosition.y );
            }
            else
            {
                BottomButtonsLayout.anchoredPosition = new Vector2(_startingXOffset , BottomButtonsLayout.anchoredPosition.y );
            }

            // During the tutorial the slot price label reads as free; afterwards it shows the
            // premium price.
            BuyNewSlotButtonPriceText.text = (!jHardTutorial.IsTutorialCompleted
                    ? Singleton<LocalizationMLS>.Instance.GetText("FREE_LABEL")
                    : _mineObject.SlotPremiumPrice.ToString());
            
            // Only unlocked slots get a view. If the container returns no ProduceSlotView, the
            // rebuild stops at that point and the boost and mine-receiver setup after the loop
            // does not run.
            foreach (var produceSlot in _mineObject.CurrentProduceSlots)
            {
                if (!produceSlot.IsUnlocked)
                {
                    continue;
                }

                var slotView = SlotsContainer.AddItem() as ProduceSlotView;
                if (slotView == null)
                {
                    return;
                }
                slotView.IsFirstInSlotQueue = true;
                var dragReceiver = slotView.GetComponentInChildren<DragReceiver>();
                
                if (dragReceiver != null)
                {
                    // Remove-then-add on each drag receiver signal leaves exactly one
                    // subscription, however many times the slots are rebuilt.
                    dragReceiver.jSignalOnDragObjectPutted.RemoveListener(ObjectReceived);
                    dragReceiver.jSignalOnDragObjectPutted.AddListener(ObjectReceived);
                    dragReceiver.jSignalOnDragObjectEnter.RemoveListener(DragObjectEnterSlot);
                    dragReceiver.jSignalOnDragObjectEnter.AddListener(DragObjectEnterSlot);
                    dragReceiver.jSignalOnGameObjectExit.RemoveListener(DragObjectExit);
                    dragReceiver.jSignalOnGameObjectExit.AddListener(DragObjectExit);
                }
                else
                {
                    jDebug.LogError("Не удалось получить DragReceiver из слота");
                }
                
                slotView.UpdateSlot(produceSlot, jProductTextureContainer, jSkipIntervalsData, false, jGlobalMapObjectViewSettings, jHardTutorial);
                slotView.SignalOnSkip.AddListener(OnSkipSlot);
                slotView.SignalOnCollect.AddListener(CollectProducedProduct);
            }

            // The boost button is disabled, made non-interactive and hidden on every rebuild;
            // nothing in this class shows it again.
            BoostButton.enabled = false;
            BoostButton.interactable = false;
            BoostButton.gameObject.SetActive(false);
            // The mine-area receiver lives across rebuilds, so the same remove-then-add pattern
            // keeps each of its handlers subscribed once.
            MineDragReceiver.jSignalOnDragObjectPutted.RemoveListener(ObjectReceivedInMine);
            MineDragReceiver.jSignalOnDragObjectPutted.AddListener(ObjectReceivedInMine);
            MineDragReceiver.jSignalOnDragObjectEnter.RemoveListener(DragObjectEnterMapView);
            MineDragReceiver.jSignalOnDragObjectEnter.AddListener(DragObjectEnterMapView);
            MineDragReceiver.jSignalOnGameObjectExit.RemoveListener(DragObjectExit);
            MineDragReceiver.jSignalOnGameObjectExit.AddListener(DragObjectExit);

            // SetAsLastSibling moves each button to the end of its parent's child order, which
            // draws it on top and places it last in any layout group there.
            BuyNewSlotButton.transform.SetAsLastSibling();
            BoostButton.transform.SetAsLastSibling();
        }
        
        /// <summary>
        /// Collect handler for a slot view's collect signal. If the warehouse cannot take the
        /// produced amount, a popup offers to open the warehouse and the slot's buttons are turned
        /// back on so the player can try again; nothing ships. Otherwise the collect signal fires
        /// first, then the mine ships the product and calls UpdatePanel when done.
        /// </summary>
        private void CollectProducedProduct(ProduceSlotView slot)
        {
            if (!jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(slot.ProduceSlot.ItemDataIsProducing.Amount))
            {
                var settings = new NotEnoughSpacePopupSettings();
                jPopupManager.Show(settings, result =>
                {
                    if (result == PopupResult.Ok)
                    {
                        jSignalShowWarehousePanel.Dispatch(true);
                    }
                });
                slot.ThisButton.interactable = slot.CollectButton.interactable = true;
                
                
                return;
            }
            jCollectProductFromSlotSignal.Dispatch(slot.ProduceSlot);
            _mineObject.ShipProduct(slot.ProduceSlot.Id, UpdatePanel);
        }

        /// <summary>
        /// Overload used by Show for collect-on-show. When the warehouse is full it puts a hint
        /// over the mine's map object instead of a popup and returns false, which ends the collect
        /// pass; on success it ships like the view overload and returns true.
        /// </summary>
        private bool CollectProducedProduct(IProduceSlot slot)
        {
            if (!jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(slot.ItemDataIsProducing.Amount))
            {
                
                HintOverObjectUI manHint = jWorldSpaceCanvas.GetHintOverOject();
                
                manHint.Init(jGameManager.GetMapView(_mineObject.SectorId).GetMapObjectById(_mineObject.MapID), Singleton<LocalizationMLS>.Instance.GetText("BUILDING_HINT_WAREHOUSE_FULL"));
    
                return false;
            }
            jCollectProductFromSlotSignal.Dispatch(slot);
            _mineObject.ShipProduct(slot.Id, UpdatePanel);
            return true;
        }
        
        /// <summary>
        /// A product dropped on the mine area goes to the first unlocked slot with nothing
        /// producing. It starts production only if the dropped item is a product and that slot is
        /// neither finished nor waiting for a response; boosters and drops with no free slot are
        /// ignored.
        /// </summary>
        public void ObjectReceivedInMine(IDraggableItem receivedObject, DragReceiver sender)
        {
            var slot = GetFirstStandbySlot();
            var drag = receivedObject as DraggableProductItem;
            
            if ((drag != null) &&
                (slot != null) &&
                (slot.ItemDataIsProducing == null) &&
                !slot.IsFinishedProduce &&
                !slot.IsWaitingResponse)
            {
                _mineObject.StartProduceGood(drag.ProducingItemData, slot.SlotId);
            }
        }

        /// <summary>
        /// Returns the first unlocked slot with no item in production, in the mine's slot order, or
        /// null when every unlocked slot is busy.
        /// </summary>
        public IProduceSlot GetFirstStandbySlot()
        {
            foreach (var slot in _mineObject.CurrentProduceSlots)
            {
                if (slot != null && slot.IsUnlocked && slot.ItemDataIsProducing == null)
                {
                    return slot;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Handles drops onto a single slot. A booster boosts only a slot that is producing, not
        /// finished, not waiting for a response and not already boosted, then recomputes crystal
        /// blocking; it returns either way, so a booster never starts production. A product starts
        /// production only in an idle slot.
        /// </summary>
        private void ObjectReceived(IDraggableItem receivedObject, DragReceiver sender)
        {
            jDebug.Log("Drag Received to slot! " + receivedObject +"   " + sender);
            
            var slot = sender.GetComponentInParent<ProduceSlotView>().ProduceSlot;
            if (slot == null)
            {
                jDebug.LogError("Нет скрипта IProductSlot в ресивере объектов");
                return;
            }
            
            var booster = receivedObject as DraggableBooster;
            if (booster != null)
            {
                if (booster != null &&
                    (slot.ItemDataIsProducing != null) &&
                    !slot.IsFinishedProduce &&
                    !slot.IsWaitingResponse &&
                    !slot.IsBoosted)
                {
                    jDebug.Log("BOOST " + slot.SlotId + "   " +booster.CrystallColor);
                   _mineObject.BoostProduction(slot.SlotId, booster.CrystallColor);
                    UpdateBoosters();
                }
                return;
            }
            
            var drag = receivedObject as DraggableProductItem;
            if (drag != null &&
                (slot.ItemDataIsProducing == null) &&
                !slot.IsFinishedProduce &&
                !slot.IsWaitingResponse)
            {
                _mineObject.StartProduceGood(drag.ProducingItemData, slot.SlotId);
            }
        }

        /// <summary>
        /// On entering the mine area, the first standby slot view becomes the preview target. With
        /// none free, the buy-new-slot prompt opens and any pending hide is cancelled; otherwise
        /// the dragged product's sprite is previewed in that slot and the building is highlighted.
        /// </summary>
        private void DragObjectEnterMapView(IDraggableItem receivedObject, DragReceiver sender)
        {
            _previewSlot = SlotsContainer.CurrentItems.Cast<ProduceSlotView>()
                .FirstOrDefault(slot => slot.CurrentSlotCondition == SlotCondition.Standby);
            
            if (_previewSlot == null || _previewSlot.CurrentSlotCondition != SlotCondition.Standby)
            {
                // This string must match HideBuyNewSlot's name; Invoke in DragObjectExit uses
                // nameof, but this call does not.
                CancelInvoke("HideBuyNewSlot");
                _buyNewSlotPleaseLayout.SetActive(true);
            }
            else
            {
                var productItem = receivedObject as DraggableProductItem;
                if (productItem != null)
                {
                    _previewSlot.ShowProductPreview(productItem.ItemImage.sprite);
                }
                HighlightBuilding();
            }
        }
        
        /// <summary>
        /// Same as the mine-area handler but targets the slot under the pointer and does not
        /// highlight the building; a busy or locked slot opens the buy-new-slot prompt.
        /// </summary>
        private void DragObjectEnterSlot(IDraggableItem receivedObject, DragReceiver sender)
        {
             _previewSlot = sender.GetComponentInParent<ProduceSlotView>();
            
            if (_previewSlot == null || _previewSlot.CurrentSlotCondition != SlotCondition.Standby)
            {
                CancelInvoke("HideBuyNewSlot");
                _buyNewSlotPleaseLayout.SetActive(true);
            }
            else
            {
                var productItem = receivedObject as DraggableProductItem;
                if (productItem != null)
                {
                    _previewSlot.ShowProductPreview(productItem.ItemImage.sprite);
                }
            }
        }

        /// <summary>
        /// When no standby preview slot is active, the buy-slot prompt is hidden after a two second
        /// delay, which a new enter can cancel. Otherwise the preview is removed, the shared
        /// preview slot is cleared and the building highlight is dropped.
        /// </summary>
        private void DragObjectExit(IDraggableItem receivedObject, DragReceiver sender)
        {
            if (_previewSlot == null || _previewSlot.CurrentSlotCondition != SlotCondition.Standby)
            {
                Invoke(nameof(HideBuyNewSlot), 2);
                return;
            }
            _previewSlot.HideProductPreview();
            _previewSlot = null;
            RemoveBuildingHighlight();
        }
        
        private void HideBuyNewSlot()
        {
            _buyNewSlotPleaseLayout.SetActive(false);
        }

        /// <summary>
        /// Each of the three objects flips from its own current state. Starting from info hidden,
        /// large background off and small background on, one click gives info shown, large on,
        /// small off, and a second click restores the start.
        /// </summary>
        public void OnInfoButtonClick()
        {
            HideCrystalsPanel();
            _upgradeButtonAnimation.SetActive(false);
            DescriptionText.text = _mineObject.Description;
            InfoInner.SetActive(!InfoInner.activeInHierarchy);
            LargeBackground.SetActive(!LargeBackground.activeInHierarchy);
            SmallBackground.SetActive(!SmallBackground.activeInHierarchy);
        }

        /// <summary>
        /// Swiping closes the panel and resets the info view to its collapsed state, with the small
        /// background on.
        /// </summary>
        public void OnSwipe()
        {
            Hide();
            _upgradeButtonAnimation.SetActive(false);
            InfoInner.SetActive(false);
            LargeBackground.SetActive(false);
            SmallBackground.SetActive(true);
        }

        public void EnableUpgradeArrow()
        {
            _upgradeButtonAnimation.SetActive(true);
        }

        /// <summary>
        /// Upgrading is refused while the mine is producing. Accepting the error popup offers to
        /// skip all slots for premium currency. The price is the cost of slot 0's remaining time,
        /// plus, for each slot in order, the cost of its time minus the previous slot's. Example
        /// with times 60, 100 and 150: cost(60) + cost(0) + cost(40) + cost(50). When not
        /// producing, the upgrade panel opens for this mine.
        /// </summary>
        public void OnUpgradeMineClick()
        {
            if (_mineObject == null)
            {
                jDebug.LogError("По неизвестным причинам отсутствует _mineObject объект", stackFrame: new System.Diagnostics.StackFrame(0, needFileInfo: true));
                return;
            }
            
            if (_mineObject.IsProduced())
            {
                NotificationPopupSettings settings = new UpgradeErrorPopupSettings();
                jPopupManager.Show(settings, result =>
                {
                    if (result == PopupResult.Ok)
                    {
                        var skipPrice = jSkipIntervalsData.GetCurrencyForTime((int) _mineObject.CurrentProduceSlots[0].CurrentProducingTime);
                        float EndSlotTime = _mineObject.CurrentProduceSlots[0].CurrentProducingTime;
                        for (int i = 0; i < _mineObject.CurrentProduceSlots.Count; i++)
                        {
                            float slotPrice = _mineObject.CurrentProduceSlots[i].CurrentProducingTime - EndSlotTime;
                            skipPrice += jSkipIntervalsData.GetCurrencyForTime((int) slotPrice);
                            EndSlotTime = _mineObject.CurrentProduceSlots[i].CurrentProducingTime;
                        }

                        var purchaseByPremimSettings = new PurchaseByPremiumPopupSettings(skipPrice);
                        jPopupManager.Show(purchaseByPremimSettings, res =>
                        {
                            if (res == PopupResult.Ok)
                            {
                                SkipAllProduction();
                            }
                        });
                    }
                });
            }
            else
            {
                _upgradeButtonAnimation.SetActive(false);
                UpgradePanel.Show();
                UpgradePanel.RefreshPanel(_mineObject, this);
            }
        }
        
        /// <summary>
        /// Skips every slot with time left, in order, each one refreshing the panel when its skip
        /// completes. The currency check uses that slot's own full price and stops the whole pass
        /// at the first slot the player cannot afford, leaving later slots running.
        /// </summary>
        private void SkipAllProduction()
        {
            foreach (var slot in _mineObject.CurrentProduceSlots)
            {
                if (slot.CurrentProducingTime != 0)
                {
                    if (jPlayerProfile.PlayerResources.HardCurrency < jSkipIntervalsData.GetCurrencyForTime((int)slot.CurrentProducingTime))
                    {
                        return;
                    }

                    _mineObject.SkipSlot(slot.SlotId,
                        b => { UpdatePanel(slot); });
                }
            }
        }
        
        private void ShowSkipProductionPopup(PopupResult result)
        {
            IProduceSlot slot = _mineObject.GetCurrentSlot();
            var skipPrice = jSkipIntervalsData.GetCurrencyForTime((int) slot.CurrentProducingTime);
            var settings = new PurchaseByPremiumPopupSettings(skipPrice);
            jPopupManager.Show(settings, res =>
            {
                if (res == PopupResult.Ok && slot.CurrentProducingTime != 0)
                {
                    if (jPlayerProfile.PlayerResources.HardCurrency < jSkipIntervalsData.GetCurrencyForTime((int)slot.CurrentProducingTime))
                    {
                        return;
                    }

                    _mineObject.SkipSlot(slot.SlotId, b =>
                    {
                        UpdatePanel(slot);
                    });
                }
            });
        }
        
        /// <summary>
        /// Does nothing once the slot count is at maximum or no locked slot exists. Otherwise it
        /// targets the first locked slot: with too little hard currency it shows the shortfall
        /// (price 50 with 30 held shows 20); else it asks for confirmation and, on Ok, unlocks the
        /// slot and rebuilds only the slot views.
        /// </summary>
        public void OnUnlockNewSlotClick()
        {
            if (_mineObject.AvailableSlotsCount >= _mineObject.MaximalSlotsCount)
            {
                return;
            }

            var firstAvailableSlot = _mineObject.CurrentProduceSlots.FirstOrDefault(s => !s.IsUnlocked);
            if (firstAvailableSlot == null)
            {
                return;
            }
            
            if (firstAvailableSlot.UnlockPremiumPrice > jPlayerProfile.PlayerResources.HardCurrency)
            {
                var settings =
                    new Assets.Scripts.Engine.UI.Views.Popups.Settings.NotEnoughMoneyPopupSettings(PriceType.OnlyHard,
                        firstAvailableSlot.UnlockPremiumPrice - jPlayerProfile.PlayerResources.HardCurrency);
                jPopupManager.Show(settings);
            }
            else
            {
                var settings =
                    new PurchaseByPremiumPopupSettings(firstAvailableSlot.UnlockPremiumPrice, firstAvailableSlot.OnPayedOperationNotActual);
                jPopupManager.Show(settings, result =>
                {
                    if (result == PopupResult.Ok)
                    {
                        _mineObject.UnlockSlot(firstAvailableSlot);
                        UpdateSlots();
                    }
                });
            }
        }

        /// <summary>
        /// Crystal blocking is recomputed before the panel toggles, so it opens with current flags;
        /// the button sprite follows the toggled pressed state.
        /// </summary>
        public void OnBoostClick()
        {
            UpdateBoosters();
            
            ChooseCrystalToBoostPanelDraggable2.SwitchVisibility();

            _isBoostButtonPressed =  !_isBoostButtonPressed;
            BoostButtonImage.sprite = _isBoostButtonPressed ? BoostButtonPressedSprite : BoostButtonUnpressedSprite;
        }

        /// <summary>
        /// Resets the pressed state and sprite together with hiding the panel, so the button never
        /// looks pressed while the panel is closed.
        /// </summary>
        private void HideCrystalsPanel()
        {
            _isBoostButtonPressed = false;
            BoostButtonImage.sprite = BoostButtonUnpressedSprite;
            
            ChooseCrystalToBoostPanelDraggable2.Hide();
        }

        /// <summary>
        /// Only a slot that is making a product can be skipped. During the tutorial the price is
        /// zero, so the currency check always passes and the purchase popup opens. After
        /// confirmation and a completed skip, the skip signal and speed-up effect fire only if the
        /// mine's map view is found, while the panel refreshes in every case.
        /// </summary>
        private void OnSkipSlot(ProduceSlotView sender)
        {
            if (sender.CurrentSlotCondition != SlotCondition.MakingProduct)
            {
                return;
            }

            var skipPrice = !jHardTutorial.IsTutorialCompleted
                ? 0
                : jSkipIntervalsData.GetCurrencyForTime((int)sender.ProduceSlot.CurrentProducingTime);
            HideCrystalsPanel();
            if (jPlayerProfile.PlayerResources.HardCurrency < skipPrice)
            {
                var settings =
                    new Assets.Scripts.Engine.UI.Views.Popups.Settings.NotEnoughMoneyPopupSettings(PriceType.OnlyHard,
                        skipPrice - jPlayerProfile.PlayerResources.HardCurrency);
                jPopupManager.Show(settings);
            }
            else
            {
                var settings = new PurchaseByPremiumPopupSettings(skipPrice);
                jPopupManager.Show(settings, result =>
                {
                    if (result == PopupResult.Ok)
                    {
                        _mineObject.SkipSlot(sender.ProduceSlot.SlotId, b =>
                        {
                            MapObjectView mapView =
                                jGameManager.GetMapView(_mineObject.SectorId).GetMapObjectById(_mineObject.MapID);

                            if (mapView != null)
                            {
                                jSignalOnSkipProduction.Dispatch(new SkipProductionInfo(_mineObject.Name,
                                    _mineObject.ObjectTypeID.Value.ToString(), sender.ProduceSlot.ItemDataIsProducing,
                                    skipPrice));
                                mapView.VFXComponent.ShowSpeedUpEffect();
                            }

                            UpdatePanel(sender.ProduceSlot);
                        });
                    }
                });
            }
        }
    }
}
