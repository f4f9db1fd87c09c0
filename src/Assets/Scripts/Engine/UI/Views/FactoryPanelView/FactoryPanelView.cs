using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using AllaVex;
using AllaVex.Engine.UI.Extensions.MapObjects.Warehouse;
using AllaVex.Engine.UI.Mediators;
using AllaVex.Engine.UI.Views;
using AllaVex.Engine.UI.Views.ProduceSlotView;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Productions;
using AllaVex.GameLogic.Crystals.Impl;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.signal.impl;
using TMPro;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views;
using Assets.Scripts.Engine.UI.Views.Bank;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.UpgradePanel;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

namespace AllaVex.Engine.UI.Views.FactoryPanelView
{
    public class FactoryPanelView : BuildingPanelView
    {
        [NonSerialized]
        public FactoryPanelMediator Mediator;

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public IUIManager jUiManager { get; set; }

        [Inject]
        public IWorldSpaceCanvas jWorldSpaceCanvas { get; set; }

        [Inject]
        public IMapObjectsGenerator _mapObjectsGenerator { get; set; }

        [Inject]
        public IUIManager jUIManager { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject]
        public IPopupManager jPopupManager { get; set; }

        [Inject]
        public IDebug jDebug { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IMapObjectsGenerator jMapObjectsGenerator { get; set; }

        [Inject]
        public IProductsData jProductsData { get; set; }

        [Inject]
        public ISkipIntervalsData jSkipIntervalsData { get; set; }

        [Inject]
        public SignalShowBankPanel jSignaSignalShowBankPanel { get; set; }

        [Inject]
        public SignalOnSkipProduction jSignalOnSkipProduction { get; set; }

        [Inject]
        public SignalOnBoostCountChanged jSignalOnBoostCountChanged { get; set; }

        [Inject]
        public CollectProductFromSlotSignal jCollectProductFromSlotSignal { get; set; }

        [Inject]
        public CollectProductAboveBuildingStartSignal jCollectProductAboveBuildingStartSignal { get; set; }

        [Inject]
        public CollectProductAboveBuildingCompleteSignal jCollectProductAboveBuildingCompleteSignal { get; set; }

        [Inject]
        public SignalShowWarehousePanel jSignalShowWarehousePanel { get; set; }
        
        [Inject]
        public StartSpendedProductsAnimationSignal jStartSpendedProductsAnimationSignal { get; set; }

        [Inject]
        public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }

        [Inject]
        public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }
        
        public Signal SignalOnClose = new Signal();
        public Signal OnProductClickSignal = new Signal();

        [Inject]
        public SignalOnMapObjectUpgradedOnMap jSignalOnMapObjectUpgradedOnMap { get; set; }

        public ItemContainer SlotsContainer;
        public ProduceSlotView.ProduceSlotView SlotPrefab;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI DescriptionText;
        public TextMeshProUGUI BuyNewSlotButtonPriceText;
        public bool CollectProductsOnShow { get; internal set; }
        private IFactoryObject _factoryObject;
        public Id<IBusinessSector> SectorId
        {
            get { return _factoryObject.SectorId; }
        }

        private float _startingXOffset;
        private ProduceSlotView.ProduceSlotView _previewSlot;
        private bool _isBoostButtonPressed;

        [SerializeField]
        private UnityEngine.GameObject _upgradeButtonAnimation;

        [SerializeField]
        private Image _draggableFieldImage;

        [SerializeField]
        private GameObject _rightArrow;
        
        [SerializeField]
        private LongPressEventTrigger _longPress;
        
        [Tooltip("Предложение купить новый слот")][SerializeField]
        private GameObject _buyNewSlotPleaseLayout;

        public Image BoostButtonImage;
        public Button BoostButton;
        public Button BuyNewSlotButton;
        public Button UpgradeButton;
        public Button LeftArrowButton;
        public Button RightArrowButton;
        public Button InfoButton;
        public ChooseCrystalToBoostPanelDraggable2 ChooseCrystalToBoostPanelDraggable2;
        public RectTransform ChooseCrystalToBoostPanelRectTransform;
        public RectTransform BoostButtonRectTransform;
        public AudioClip ProductClickSound;
        public Sprite BoostButtonPressedSprite;
        public Sprite BoostButtonUnpressedSprite;
        public GameObject InfoInner;
        public GameObject SmallBackground;
        public GameObject LargeBackground;

        [PostConstruct]
        public void PostConstruct()
        {
            _startingXOffset = BottomButtonsLayout.anchoredPosition.x;
            jCollectProductAboveBuildingStartSignal.AddListener(CollectProductAbovebuildingStarted);
            jCollectProductAboveBuildingCompleteSignal.AddListener(CollectProductAboveBuildingCompleted);
            _longPress.onPointerDown.AddListener(OnPointerDownCallback);
            
            jSignalOnMapObjectUpgradedOnMap.AddListener(OnMapObjectUpgradedOnMap);
        }

        public void OnSoftBankButtonClick()
        {
            Hide();
            jSignaSignalShowBankPanel.Dispatch(StartTabType.Soft);
        }

        public void OnPremiumBankButtonClick()
        {
            Hide();
            jSignaSignalShowBankPanel.Dispatch(StartTabType.Hard);
        }
        
        private void CollectProductAbovebuildingStarted(IProduceSlot produceSlot)
        {
            foreach(ProduceSlotView.ProduceSlotView slot in SlotsContainer.CurrentItems)
            {
                if(slot.ProduceSlot.Id == produceSlot.Id)
                {
                    slot.CollectButton.interactable = slot.ThisButton.interactable = false;
                }
            }
        }

        private void OnPointerDownCallback()
        {
            jSignalOnNeedToShowTooltip.Dispatch(new TooltipData()
            {
                Type = TooltipType.Simple,
                Message = Singleton<LocalizationMLS>.Instance.GetText("UPGRADE_TOOLTIP_MAX_LVL"),
                ItemTransform = (RectTransform)UpgradeButton.transform
            });
            StartCoroutine(TurnOffToolTip());
        }

        public IEnumerator TurnOffToolTip()
        {
            yield return new WaitForSeconds(2f);
            jSignalOnNeedToHideTooltip.Dispatch();
        }

        private void CollectProductAboveBuildingCompleted(IProduceSlot produceSlot)
        {
            UpdatePanel();
        }

        private void OnMapObjectUpgradedOnMap(IMapObject mapObject)
        {
            if (Visible && _factoryObject == mapObject)
            {
                Hide();
            }
        }
        
        public override void Init(IMapBuilding factoryObject)
        {
            base.Init(factoryObject);
            _factoryObject = factoryObject as IFactoryObject;

            TitleText.text = _factoryObject.Name.ToUpper();
            DescriptionText.text = _factoryObject.Description;
        }

        public void UpdatePanel()
        {
            if(_factoryObject == null)
            {
                return;
            }
            
            TitleText.text = _factoryObject.Name.ToUpper();
            DescriptionText.text = _factoryObject.Description;
            UpdateSlots();
            FillProducts();
            UpdateBoosters();
        }

        private void UpdateBoosters()
        {
            bool allSlotsAreBoosted = false;
            IProduceSlot nearestReadyToFinishSlot = GetFirstSlot();

            if (nearestReadyToFinishSlot == null)
            {
                allSlotsAreBoosted = true;
            }
            else
            {
                allSlotsAreBoosted = nearestReadyToFinishSlot.IsBoosted;
            }


            if (GetActiveSlots().Count > 1 &&
                nearestReadyToFinishSlot.BoostColor != ECrystallColor.CRYSTAL_BLUE) // redBLue can boost second slot only
            {
                ChooseCrystalToBoostPanelDraggable2.BlueIsBlocked = false;
                
            }
            else
            {
                ChooseCrystalToBoostPanelDraggable2.BlueIsBlocked = allSlotsAreBoosted || GetActiveSlots().Count < 2;
            }

            ChooseCrystalToBoostPanelDraggable2.GreenIsBlocked = allSlotsAreBoosted;
            ChooseCrystalToBoostPanelDraggable2.RedIsBlocked = allSlotsAreBoosted;
            ChooseCrystalToBoostPanelDraggable2.BlueIsBlocked = allSlotsAreBoosted;
            ChooseCrystalToBoostPanelDraggable2.Refresh(true);
            
            ChooseCrystalToBoostPanelRectTransform.position = new Vector3(BoostButtonRectTransform.position.x,
                ChooseCrystalToBoostPanelRectTransform.position.y, ChooseCrystalToBoostPanelRectTransform.position.z);
        }

        public List<DraggableProductItem> DraggableProductItems;

        public void FillProducts()
        {
            int i = 0;
            int minLevelForHiddenSlot = 10000;
            IProducingItemData firstProducingItemData = null;
            
            foreach (IProducingItemData producingItemData in _factoryObject.AvaliableProducingGoods)
            {
                int unlockLevel = jProductsData.GetProduct(producingItemData.OutcomingProducts).UnlockLevel;
                
                if(unlockLevel > jPlayerProfile.CurrentLevelData.CurrentLevel)
                {
                    if(minLevelForHiddenSlot > unlockLevel)
                    {
                        minLevelForHiddenSlot = unlockLevel;
                        firstProducingItemData = producingItemData;
                    }
                    continue;
                }
                
                DraggableProductItems[i].SetProduct(producingItemData, true);
                DraggableProductItems[i].OnItemClickSignal.AddListener(PlayProductClickCallback);
                DraggableProductItems[i].OnDragStartedSignal.AddListener(OnDrugStartedCallback);
                DraggableProductItems[i].OnDragEndedSignal.AddListener(OnDrugEndedCallback);
                i++;
            }

            if(jHardTutorial.IsTutorialCompleted && firstProducingItemData != null)
            {
                DraggableProductItems[i].SetProduct(firstProducingItemData, false);
                i++;
            }
            
            for (int j = i; j < DraggableProductItems.Count; j++)
            {
                DraggableProductItems[j].SetEmpty();
            }

            _rightArrow.SetActive(i > 3);
        }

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
        
        private void UpdateSlots()
        {
            if (_factoryObject == null) return;

            if (!SlotsContainer.IsInstantiateed)
            {
                SlotsContainer.InstaniteContainer(SlotPrefab);
            }

            foreach (ProduceSlotView.ProduceSlotView slot in SlotsContainer.CurrentItems)
            {
                slot.SignalOnCollect.RemoveListener(CollectProducedItem);
                slot.SignalOnSkip.RemoveListener(OnSkipSlot);
            }

            SlotsContainer.ClearCurrentItems();
            
            BuyNewSlotButton.gameObject.SetActive(jHardTutorial.IsTutorialCompleted &&  _factoryObject.AvailableSlotsCount < _factoryObject.MaximalSlotsCount);
            if(!jHardTutorial.IsTutorialCompleted)
            {
                BottomButtonsLayout.anchoredPosition = new Vector2(0f, BottomButtonsLayout.anchoredPosition.y);
            }
            else
            {
                BottomButtonsLayout.anchoredPosition = new Vector2(_startingXOffset, BottomButtonsLayout.anchoredPosition.y);
            }
            BuyNewSlotButtonPriceText.text = _factoryObject.GetSlotPrice().ToString();

            bool isBoosterSlotFound = false;
            var orderedSlots = OrderSlots();
            var activeSlotsCount = GetActiveSlots().Count;
            foreach (IProduceSlot slot in orderedSlots)
            {
                if(slot.IsUnlocked && slot.ItemDataIsProducing != null)
                {
                    ProduceSlotView.ProduceSlotView slotView = SlotsContainer.AddItem() as ProduceSlotView.ProduceSlotView;

                    if(isBoosterSlotFound == false)
                    {
                        if(slot.IsFinishedProduce == false)
                        {
                            isBoosterSlotFound = true;
                            slotView.IsFirstInSlotQueue = true;

                            if (activeSlotsCount == 1 && slot.BoostColor == ECrystallColor.CRYSTAL_BLUE)
                            {
                                slot.SetBoost(ECrystallColor.NONE);
                            }
                        }
                        else
                        {
                            if(activeSlotsCount == 0)
                            {
                                isBoosterSlotFound = true;
                                slotView.IsFirstInSlotQueue = true;
                            }
                        }
                    }
                    else
                    {
                        slotView.IsFirstInSlotQueue = false;
                    }

                    if (slotView.IsFirstInSlotQueue && slot.IsFinishedProduce == false && slot.ItemDataIsProducing != null)
                    {
                        BoostButton.interactable = true;
                    }

                    DragReceiver receiver = slotView.GetComponentInChildren<DragReceiver>(true);
                    receiver.jSignalOnDragObjectPutted.RemoveListener(ObjectReceived);
                    receiver.jSignalOnDragObjectPutted.AddListener(ObjectReceived);
                    receiver.jSignalOnDragObjectEnter.RemoveListener(DragObjectEnterSlot);
                    receiver.jSignalOnDragObjectEnter.AddListener(DragObjectEnterSlot);
                    receiver.jSignalOnGameObjectExit.RemoveListener(DragObjectExit);
                    receiver.jSignalOnGameObjectExit.AddListener(DragObjectExit);
                    slotView.UpdateSlot(slot, jProductTextureContainer, jSkipIntervalsData, true, jGlobalMapObjectViewSettings, jHardTutorial);
                    slotView.SignalOnSkip.AddListener(OnSkipSlot);
                    slotView.SignalOnCollect.AddListener(CollectProducedItem);
                }
            }

            foreach (IProduceSlot slot in OrderSlots())
            {
                if(slot.IsUnlocked && slot.ItemDataIsProducing == null)
                {
                    ProduceSlotView.ProduceSlotView slotView = SlotsContainer.AddItem() as ProduceSlotView.ProduceSlotView;
                    slotView.IsFirstInSlotQueue = false;   
                    
                    DragReceiver receiver = slotView.GetComponentInChildren<DragReceiver>(true);
                    receiver.jSignalOnDragObjectPutted.RemoveListener(ObjectReceived);
                    receiver.jSignalOnDragObjectPutted.AddListener(ObjectReceived);
                    receiver.jSignalOnDragObjectEnter.RemoveListener(DragObjectEnterSlot);
                    receiver.jSignalOnDragObjectEnter.AddListener(DragObjectEnterSlot);
                    receiver.jSignalOnGameObjectExit.RemoveListener(DragObjectExit);
                    receiver.jSignalOnGameObjectExit.AddListener(DragObjectExit);
                    slotView.UpdateSlot(slot, jProductTextureContainer, jSkipIntervalsData, true, jGlobalMapObjectViewSettings, jHardTutorial);        
                    slotView.SignalOnSkip.AddListener(OnSkipSlot);
                    slotView.SignalOnCollect.AddListener(CollectProducedItem);
                }
            }

            FactoryDragReceiver.jSignalOnDragObjectPutted.RemoveListener(ObjectReceivedInFactory);
            FactoryDragReceiver.jSignalOnDragObjectPutted.AddListener(ObjectReceivedInFactory);
            FactoryDragReceiver.jSignalOnDragObjectEnter.RemoveListener(DragObjectEnterMapView);
            FactoryDragReceiver.jSignalOnDragObjectEnter.AddListener(DragObjectEnterMapView);
            FactoryDragReceiver.jSignalOnGameObjectExit.RemoveListener(DragObjectExit);
            FactoryDragReceiver.jSignalOnGameObjectExit.AddListener(DragObjectExit);

            BuyNewSlotButton.transform.SetAsLastSibling();
            BoostButton.gameObject.SetActive(false);
        }

        private void DragObjectEnterMapView(IDraggableItem receivedObject, DragReceiver sender)
        {
            _previewSlot = SlotsContainer.CurrentItems.Cast<ProduceSlotView.ProduceSlotView>().FirstOrDefault(slot => slot.CurrentSlotCondition == SlotCondition.Standby);
            if(_previewSlot == null || _previewSlot.CurrentSlotCondition != SlotCondition.Standby)
            {
                CancelInvoke("HideBuyNewSlot");
                _buyNewSlotPleaseLayout.SetActive(true);
                return;
            }
            var productItem = receivedObject as DraggableProductItem;
            if (productItem != null)
            {
                _previewSlot.ShowProductPreview(productItem.ItemImage.sprite);
            }
            HighlightBuilding();
        }

        private void DragObjectEnterSlot(IDraggableItem receivedObject, DragReceiver sender)
        {
            _previewSlot = sender.GetComponentInParent<ProduceSlotView.ProduceSlotView>();
            if(_previewSlot == null || _previewSlot.CurrentSlotCondition != SlotCondition.Standby)
            {
                CancelInvoke("HideBuyNewSlot");
                _buyNewSlotPleaseLayout.SetActive(true);
                return;
            }
            var productItem = receivedObject as DraggableProductItem;
            if (productItem != null)
            {
                _previewSlot.ShowProductPreview(productItem.ItemImage.sprite);
            }
        }

        private void DragObjectExit(IDraggableItem receivedObject, DragReceiver sender)
        {
            if(_previewSlot == null || _previewSlot.CurrentSlotCondition != SlotCondition.Standby)
            {
                Invoke("HideBuyNewSlot", 2);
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

        private void CollectProducedItem(ProduceSlotView.ProduceSlotView produceSlotView)
        {
            if (!jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(produceSlotView.ProduceSlot.ItemDataIsProducing.Amount))
            {
                jPopupManager.Show(new NotEnoughSpacePopupSettings(),
                    (result) =>
                    {
                        if (result == PopupResult.Ok)
                        {
                            jSignalShowWarehousePanel.Dispatch(true);
                        }
                    });
                
                produceSlotView.CollectButton.interactable = produceSlotView.ThisButton.interactable = true;
            }
            else
            {
                jCollectProductFromSlotSignal.Dispatch(produceSlotView.ProduceSlot);
                _factoryObject.ShipProduct(produceSlotView.ProduceSlot.Id, a => { UpdatePanel(); });
                
            }
        }

        private bool CollectProducedItem(IProduceSlot slot)
        {
            if (!jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(slot.ItemDataIsProducing.Amount))
            {
                HintOverObjectUI hint = jWorldSpaceCanvas.GetHintOverOject();
                hint.Init(jGameManager.GetMapView(_factoryObject.SectorId).GetMapObjectById(_factoryObject.MapID),Singleton<LocalizationMLS>.Instance.GetText("BUILDING_HINT_WAREHOUSE_FULL"));
                return false;
            }
            else
            {
                jCollectProductFromSlotSignal.Dispatch(slot);
                _factoryObject.ShipProduct(slot.Id, a => { UpdatePanel(); });
            }

            return true;
        }

        private List<IProduceSlot> OrderSlots()
        {
            if(_factoryObject.CurrentProduceSlots.Count < 2)
            {
                return _factoryObject.CurrentProduceSlots;
            }
            List<IProduceSlot> slots = new List<IProduceSlot>(_factoryObject.CurrentProduceSlots);
            slots = slots.OrderByDescending(s => s.IsFinishedProduce).ThenByDescending(s => s.ItemDataIsProducing != null).ThenBy(s => s.CurrentProducingTime).ToList();
            return slots;
        }

        private void OnSkipSlot(ProduceSlotView.ProduceSlotView sender)
        {
            int hardItemPrice = jHardTutorial.IsTutorialCompleted ? jSkipIntervalsData.GetCurrencyForTime((int) sender.ProduceSlot.CurrentProducingTime) : 0;
            HideCrystalsPanel();
            
            if(jPlayerProfile.PlayerResources.HardCurrency < hardItemPrice)
            {
                jPopupManager.Show(new NotEnoughMoneyPopupSettings(PriceType.OnlyHard, hardItemPrice - jPlayerProfile.PlayerResources.HardCurrency),null);
                return;
            }

            jPopupManager.Show(new PurchaseByPremiumPopupSettings(hardItemPrice, sender.ProduceSlot.OnPayedOperationNotActual),
                result =>
                {
                    if(result == PopupResult.Ok)
                    {
                        (_factoryObject).SkipSlot(sender.ProduceSlot.SlotId, slot =>
                        {
                            MapObjectView mapObject =
                                jGameManager.GetMapView(_factoryObject.SectorId).GetMapObjectById(_factoryObject.MapID);
                            if (mapObject != null)
                            {
                                jSignalOnSkipProduction.Dispatch(new SkipProductionInfo(_factoryObject.Name,
                                    _factoryObject.ObjectTypeID.Value.ToString(), slot.ItemDataIsProducing,
                                    hardItemPrice));
                                mapObject.VFXComponent.ShowSpeedUpEffect();
                            }

                            UpdatePanel();
                        });
                    }
                });
        }

        public IProduceSlot GetFirstStandbySlot()
        {
            foreach(IProduceSlot slot in _factoryObject.CurrentProduceSlots)
            {
                if (slot != null && slot.ItemDataIsProducing == null && slot.IsUnlocked)
                {
                    return slot;
                }
            }
            return null;
        }

        public IProduceSlot GetFirstSlot()
        {
            IProduceSlot[] produceSlots = _factoryObject.CurrentProduceSlots.Where(x => x.ItemDataIsProducing != null && !x.IsFinishedProduce).OrderBy(x => x.CurrentProducingTime).ToArray();
            return produceSlots.Length > 0 ? produceSlots[0] : null;
        }

        public List<IProduceSlot> GetActiveSlots()
        {
            return _factoryObject.CurrentProduceSlots.Where(x => x.ItemDataIsProducing != null && !x.IsFinishedProduce).ToList();
        }
        
        public void ObjectReceivedInFactory(IDraggableItem receivedObject, DragReceiver sender)
        {
            ObjectReceived(receivedObject, sender);
        }
        public void ObjectReceived(IDraggableItem receivedObject, DragReceiver sender)
        {
            jDebug.Log("Drag Received to slot! "+receivedObject+"   "+sender, true);
            //Boosters handle
            if(receivedObject as DraggableBooster != null)
            {
                IProduceSlot slot = GetFirstSlot();
                
                if (slot == null) return;
                
                if (slot.IsBoosted) return;  // Check if player tries to boost already boosted slot
                
                DraggableBooster draggableBooster = (DraggableBooster)receivedObject;

                if (draggableBooster != null)
                {
                    jDebug.Log("BOOST " + draggableBooster.CrystallColor);
                    
                    if (draggableBooster.CrystallColor == ECrystallColor.CRYSTAL_BLUE && GetActiveSlots().Count < 2) return; // Check if player tries to boost first slot with blue
                    
                    _factoryObject.BoostProduction(slot.SlotId, draggableBooster.CrystallColor);
                    
                    jSignalOnBoostCountChanged.Dispatch(true);

                    UpdatePanel();
                }
            }
            else
            {
                // Slot handle
                IProduceSlot slot = GetFirstStandbySlot();
                DraggableProductItem item = receivedObject as DraggableProductItem;

                if (item != null && slot != null && slot.ItemDataIsProducing == null && !slot.IsWaitingResponse)
                {
                    if (item.IsProductsEnoughtForProduction)
                    {
                        _factoryObject.StartProduceGood(item.ProducingItemData, slot.SlotId,null, null);
                        ShowSpendedAnimation(item.ProducingItemData, _factoryObject);
                    }
                    else
                    {
                        Price price = new Price { PriceType = PriceType.OnlyResources, ProductsPrice = item.ProducingItemData.IncomingProducts};
                        jPopupManager.Show(new NotEnoughResourcesPopupSettings(price), delegate(PopupResult success)
                        {
                            if (success == PopupResult.Ok)
                            {
                                _factoryObject.StartProduceGood(item.ProducingItemData, slot.SlotId,null, null);
                                ShowSpendedAnimation(item.ProducingItemData, _factoryObject);
                            }
                        });
                    }
                }
            }
        }
        
        private void ShowSpendedAnimation(IProducingItemData products, IMapObject mapObject)
        {
            MapObjectView view = jGameManager.GetMapView(mapObject.SectorId).GetMapObjectById(mapObject.MapID);
            jStartSpendedProductsAnimationSignal.Dispatch(Camera.main.WorldToScreenPoint(view.transform.position), products.IncomingProducts);
        }

        public void OnNextFactoryPressed()
        {
            Mediator.Switch(true);
        }

        public void OnPreviousFactoryPressed()
        {
            Mediator.Switch(false);
        }

        public void OnDisable()
        {
            jSignalOnNeedToHideTooltip.Dispatch();
            HideCrystalsPanel();
            _upgradeButtonAnimation.SetActive(false);
        }

        public void OnBoostClick()
        {
            if(jHardTutorial.IsTutorialCompleted == false)
            {
                return;
            }
            UpdateBoosters();
            ChooseCrystalToBoostPanelDraggable2.SwitchVisibility();
            
            _isBoostButtonPressed = !_isBoostButtonPressed;
            BoostButtonImage.sprite = _isBoostButtonPressed ? BoostButtonPressedSprite : BoostButtonUnpressedSprite;
        }
        
        private void HideCrystalsPanel()
        {
            _isBoostButtonPressed = false;
            BoostButtonImage.sprite = BoostButtonUnpressedSprite;
            ChooseCrystalToBoostPanelDraggable2.Hide();
        }

        public void OnInfoButtonClick()
        {
            if(jHardTutorial.IsTutorialCompleted == false)
            {
                return;
            }
            _upgradeButtonAnimation.SetActive(false);
            HideCrystalsPanel();
            DescriptionText.text = _factoryObject.Description;
            InfoInner.SetActive(!InfoInner.activeInHierarchy);
            LargeBackground.SetActive(!LargeBackground.activeInHierarchy);
            SmallBackground.SetActive(!SmallBackground.activeInHierarchy);
        }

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

        public RectTransform BottomButtonsLayout;
        public DragReceiver FactoryDragReceiver;
        
        private readonly List<int> _slotProduced = new List<int>();
        public override void Show()
        {
            if (CollectProductsOnShow)
            {
                foreach (var producedSlot in _factoryObject.CurrentProduceSlots)
                {
                    if (producedSlot.IsFinishedProduce && !_slotProduced.Contains(producedSlot.Id))
                    {
                        if (CollectProducedItem(producedSlot))
                        {
                            _slotProduced.Add(producedSlot.Id);
                            return;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                
                _slotProduced.Clear();
                CollectProductsOnShow = false;
            }
            
            UpgradeButton.interactable =
                jMapObjectsGenerator.IsObjectLevelExists(_factoryObject.ObjectTypeID, _factoryObject.Level + 1);

            _longPress.enabled = !UpgradeButton.interactable;
            
            base.Show();
            
            UpdatePanel();
        }
        

        public void OnUpgradeFactoryClick()
        {
            if(jHardTutorial.IsTutorialCompleted == false)
            {
                return;
            }

            if (_factoryObject != null)
            {
                if (_factoryObject.IsProduced() == false)
                {
                    _upgradeButtonAnimation.SetActive(false);
                    jUIManager.ShowPanel<UpgradePanelView>(_factoryObject);
                }
                else
                {
                    jPopupManager.Show(new UpgradeErrorPopupSettings(),
                        (result) =>
                        {
                            if (result == PopupResult.Ok)
                            {
                                int hardItemPrice;
                                float currentSlotTimeIndex = _factoryObject.CurrentProduceSlots[0].CurrentProducingTime;

                                hardItemPrice = jSkipIntervalsData.GetCurrencyForTime((int) currentSlotTimeIndex);

                                for (int i = 0; i < _factoryObject.CurrentProduceSlots.Count; i++)
                                {
                                    var difference = _factoryObject.CurrentProduceSlots[i].CurrentProducingTime - currentSlotTimeIndex;

                                    hardItemPrice += jSkipIntervalsData.GetCurrencyForTime((int) difference);

                                    currentSlotTimeIndex = _factoryObject.CurrentProduceSlots[i].CurrentProducingTime;
                                }

                                jPopupManager.Show(new PurchaseByPremiumPopupSettings(hardItemPrice),
                                    res =>
                                    {
                                        if (res == PopupResult.Ok)
                                        {
                                            SkipAllProduction();
                                        }
                                    });
                            }
                        });
                }
            }
            else
            {
                jDebug.LogError("По какой-то причине отсутствует _factoryObject объект");
            }
        }

        private void SkipAllProduction()
        {
            foreach (var item in _factoryObject.CurrentProduceSlots)
            {
                if (item.CurrentProducingTime != 0)
                {
                    var skipPrice = jSkipIntervalsData.GetCurrencyForTime((int) item.CurrentProducingTime);

                    if (jPlayerProfile.PlayerResources.HardCurrency < skipPrice)
                    {
                        return;
                    }

                    _factoryObject.SkipSlot(item.SlotId, slot => { UpdatePanel(); });
                }
            }
        }

        private void ShowSkipProductionPopup(PopupResult result)
        {
            var produceSlot = _factoryObject.GetCurrentSlot();

            int hardItemPrice = jSkipIntervalsData.GetCurrencyForTime((int) produceSlot.CurrentProducingTime);

            jPopupManager.Show(new PurchaseByPremiumPopupSettings(hardItemPrice),
                res =>
                {
                    if (res == PopupResult.Ok && produceSlot.CurrentProducingTime != 0)
                    {
                        if (jPlayerProfile.PlayerResources.HardCurrency < jSkipIntervalsData.GetCurrencyForTime((int) produceSlot.CurrentProducingTime))
                        {
                            return;
                        }

                        _factoryObject.SkipSlot(produceSlot.SlotId, slot => { UpdatePanel(); });
                    }
                });
        }

        public void OnUnlockNewSlotClick()
        {
            if(jHardTutorial.IsTutorialCompleted == false)
            {
                return;
            }
            HideCrystalsPanel();

            if (_factoryObject.AvailableSlotsCount >= _factoryObject.MaximalSlotsCount)
            {
                return;
            }
            else
            {
                IProduceSlot firstHidenProduceSlot = _factoryObject.CurrentProduceSlots.FirstOrDefault(s => s.IsUnlocked == false);
                if(firstHidenProduceSlot == null)
                {
                    return;
                }

                int priceHard = _factoryObject.GetSlotPrice();

                if (priceHard > jPlayerProfile.PlayerResources.HardCurrency)
                {
                    jPopupManager.Show(
                        new NotEnoughMoneyPopupSettings(PriceType.OnlyHard, priceHard - jPlayerProfile.PlayerResources.HardCurrency),
                        null);
                    return;
                }

                jPopupManager.Show(new PurchaseByPremiumPopupSettings(priceHard),
                    result =>
                    {
                        if (result == PopupResult.Ok)
                        {
                            _factoryObject.UnlockSlot(firstHidenProduceSlot);
                        }
                    });
            }
        }
    }
}
