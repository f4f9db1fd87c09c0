using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Extensions.MapObjects.Warehouse;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.Agricultural
{
    public class AgriculturalPanelView : BuildingPanelView
    {
        public Signal<bool> OnSwitchField = new Signal<bool>();
        public Signal OnPanelViewHideSignal = new Signal();

        [Inject] public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }
        [Inject] public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }
        [Inject] public SignalShowWarehousePanel jSignalShowWarehousePanel { get; set; }

        [Inject] public OnItemDrugStartedSignal OnItemDrugStartedSignal { get; set; }

        [Inject] public OnItemDrugEndedSignal OnItemDrugEndedSignal { get; set; }

        [Inject] public StartSpendedProductsAnimationSignal jStartSpendedProductsAnimationSignal { get; set; }

        [Inject] public IProductTextureContainer jProductTextureContainer { get; set; }
        [Inject] public IProductsData jProductsData { get; set; }
        [Inject] public ISkipIntervalsData jIntervalsData { get; set; }
        [Inject] public virtual IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public IHardTutorial jHardTutorial { get; set; }

        [Inject] public IDebug jDebug { get; set; }
        [Inject] public IPopupManager jPopupsManager { get; set; }
        [Inject] public ISoundManager jSoundManager { get; set; }

        public Id<Product> FertilizeProductId { get; set; }

        public GameObject GameObjectCropPlane { get { return _cropPlane; } }

        [SerializeField] GameObject _rightArrow;
        [SerializeField] GameObject _currencyObject;
        [SerializeField] TextMeshProUGUI _headerText;
        [SerializeField] List<DraggableProductItem> _draggablePlantItems;
        [SerializeField] DraggableProductItem _cropItem;
        [SerializeField] DraggableProductItem _fertilizeItem;

        [SerializeField] public GameObject _productionPanel;
        [SerializeField] public GameObject _cropPanel;
        [SerializeField] public GameObject _cropPlane;
        [SerializeField] public GameObject _fertilizePanel;
        [SerializeField] Button _nextFieldArrow;
        [SerializeField] Button _previousFieldArrow;
        [SerializeField] ProductTooltip _tooltip;
        [SerializeField] HorizontalProgressBar _progressBar;
        [SerializeField] TextMeshProUGUI _timerText;
        [SerializeField] TextMeshProUGUI _skipPrice;
        [SerializeField] Button _skipButton;
        [SerializeField] GameObject _bustEffect;

        public AudioClip ProductClickSound;
        private IAgriculturalField _fieldModel;
        private static Id<IMapObject> currentFieldId;
        private AgriculturalMode _currentMode;
        private bool _isNotEnough;

        public List<DraggableProductItem> DraggablePlantItems
        {
            get { return _draggablePlantItems; }
        }

        public DraggableProductItem DraggableCropItem
        {
            get { return _cropItem; }
        }

        public Button SkipButton
        {
            get { return _skipButton; }
        }

        private AgriculturalMode GetCurrentMode(IAgriculturalField field)
        {
            switch (field.CurrentState)
            {
                case AgriculturalFieldState.Empty:
                    return AgriculturalMode.Growing;
                case AgriculturalFieldState.Progress3:
                    return AgriculturalMode.Harvesting;
                default:
                    return AgriculturalMode.Fertilize;
            }
        }

        public override void Hide()
        {
            if (!Visible)
            {
                return;
            }

            base.Hide();
            _productionPanel.SetActive(false);
            _cropPanel.SetActive(false);
            _fertilizePanel.SetActive(false);

            currentFieldId = null;
            OnPanelViewHideSignal.Dispatch();
        }

        private void RemoveListeners()
        {
            _nextFieldArrow.onClick.RemoveListener(SwitchOnNextField);
            _previousFieldArrow.onClick.RemoveListener(SwitchOnPreviousField);
            foreach (var plantItem in _draggablePlantItems)
            {
                plantItem.OnDragSignal.RemoveListener(OnAgriculturalFieldOverCheck);
                plantItem.OnDragStartedSignal.RemoveListener(OnDrugStartedCallback);
                plantItem.OnDragEndedSignal.RemoveListener(OnDrugEndedCallback);
                plantItem.OnHoldedSignal.RemoveListener(ShowToolTip);
                plantItem.OnHoldedCancelSignal.RemoveListener(HideToolTip);
            }

            _cropItem.OnDragSignal.RemoveListener(OnAgriculturalFieldOverCheck);
            _cropItem.OnDragStartedSignal.RemoveListener(OnDrugStartedCallback);
            _cropItem.OnDragEndedSignal.RemoveListener(OnDrugEndedCallback);
            _cropItem.OnHoldedSignal.RemoveListener(OnHoldedCrop);
            _cropItem.OnHoldedCancelSignal.RemoveListener(OnUnholdedCrop);

            _fertilizeItem.OnDragSignal.RemoveListener(OnAgriculturalFieldOverCheck);
            _fertilizeItem.OnDragStartedSignal.RemoveListener(OnDrugStartedCallback);
            _fertilizeItem.OnDragEndedSignal.RemoveListener(OnDrugEndedCallback);
            _fertilizeItem.OnHoldedSignal.RemoveListener(OnHoldedFertilize);
            _fertilizeItem.OnHoldedCancelSignal.RemoveListener(OnUnholdedFertilize);
        }

        private void OnHoldedFertilize(DraggableItem draggableItem)
        {
            jSignalOnNeedToShowTooltip.Dispatch(new TooltipData()
            {
                Type = TooltipType.Simple,
                Message = Singleton<LocalizationMLS>.Instance.GetText("FERTILIZE_TOOLTIP_TEXT"),
                ItemTransform = draggableItem.ItemImage.rectTransform,
            });
        }

        private void OnHoldedCrop(DraggableItem draggableItem)
        {
            jSignalOnNeedToShowTooltip.Dispatch(new TooltipData()
            {
                Type = TooltipType.Simple,
                Message = Singleton<LocalizationMLS>.Instance.GetText("CROP_TOOLTIP_TEXT"),
                ItemTransform = draggableItem.ItemImage.rectTransform,
            });
        }

        private void OnUnholdedFertilize(DraggableItem draggableItem)
        {
            jSignalOnNeedToHideTooltip.Dispatch();
        }

        private void OnUnholdedCrop(DraggableItem draggableItem)
        {
            jSignalOnNeedToHideTooltip.Dispatch();
        }

        private void NotEnoughResources()
        {
            _isNotEnough = true;
            HideProductItems();
            Hide();
        }

        private void FillProducts()
        {
            IProducingItemData lockItem = null;
            int unlockItemsCount = 0;
            for (int i = 0; i < _draggablePlantItems.Count; i++)
            {
                var isProductUnlocked = jProductsData.GetProduct(_fieldModel.AvaliablePlants[i].OutcomingProducts).UnlockLevel <= jPlayerProfile.CurrentLevelData.CurrentLevel;
                if (lockItem != null || (!isProductUnlocked && !jHardTutorial.IsTutorialCompleted))
                {
                    _draggablePlantItems[i].Hide();
                    continue;
                }

                _draggablePlantItems[i].Show();

                if (!isProductUnlocked)
                {
                    if (lockItem == null)
                    {
                        lockItem = _fieldModel.AvaliablePlants[i];
                    }
                    else
                    {
                        continue;
                    }
                }

                _draggablePlantItems[i].SetProduct(_fieldModel.AvaliablePlants[i], isProductUnlocked, true);
                unlockItemsCount++;
                _draggablePlantItems[i].OnDragSignal.AddListener(OnAgriculturalFieldOverCheck);
                _draggablePlantItems[i].OnDragStartedSignal.AddListener(OnDrugStartedCallback);
                _draggablePlantItems[i].OnDragEndedSignal.AddListener(OnDrugEndedCallback);
                _draggablePlantItems[i].OnHoldedSignal.AddListener(ShowToolTip);
                _draggablePlantItems[i].OnHoldedCancelSignal.AddListener(HideToolTip);
            }
            _rightArrow.SetActive(unlockItemsCount > 3);
        }

        public void SkipProduction()
        {
            var price = jIntervalsData.GetCurrencyForTime(_fieldModel.GrowingTimeLeftInt);
            if (jPlayerProfile.PlayerResources.HardCurrency < price)
            {
                jPopupsManager.Show(new NotEnoughMoneyPopupSettings(PriceType.OnlyHard, price - jPlayerProfile.PlayerResources.HardCurrency), (result) =>
                {
                    if (result == PopupResult.Ok)
                    {
                        Hide();
                    }
                });
                return;
            }

            jPopupsManager.Show(new PurchaseByPremiumPopupSettings(price), (result) =>
            {
                if (result == PopupResult.Ok)
                {
                    _fieldModel.SkipGrowingTimer(price);
                    SetSkippedMaterial();
                }
            });
        }

        private void SetSkippedMaterial()
        {
            _bustEffect.SetActive(_fieldModel.IsFertilized);
        }

        private void OnDrugStartedCallback()
        {
            OnItemDrugStartedSignal.Dispatch();
        }

        private void OnDrugEndedCallback()
        {
            OnItemDrugEndedSignal.Dispatch();
        }

        void SwitchOnNextField()
        {
            OnSwitchField.Dispatch(true);
        }

        private void SwitchOnPreviousField()
        {
            OnSwitchField.Dispatch(false);
        }

        private void ShowToolTip(DraggableItem item)
        {
            jSoundManager.PlaySfx(ProductClickSound);
            var itemDragable = item as DraggableProductItem;
            var product = jProductsData.GetProduct(itemDragable.ProducingItemData.OutcomingProducts);
            Debug.Log((int)itemDragable.ProducingItemData.ProducingTime);
            _tooltip.ShowProduct(product, (int)itemDragable.ProducingItemData.ProducingTime, item.transform as RectTransform);

            if (product.UnlockLevel > jPlayerProfile.CurrentLevelData.CurrentLevel)
            {
                _tooltip.ShowUnlockInfo(product.UnlockLevel);
            }

            _tooltip.Show();
            itemDragable.BackGroundHighLight.SetActive(true);
        }

        private void HideToolTip(DraggableItem item)
        {
            var itemDragable = item as DraggableProductItem;
            itemDragable.BackGroundHighLight.SetActive(false);
            _tooltip.Hide();
        }

        private void SetCropItem()
        {
            _cropItem.IsAvailable = true;
            _cropItem.OnDragSignal.AddListener(OnAgriculturalFieldOverCheck);
            _cropItem.OnDragStartedSignal.AddListener(OnDrugStartedCallback);
            _cropItem.OnDragEndedSignal.AddListener(OnDrugEndedCallback);
            _cropItem.OnHoldedSignal.AddListener(OnHoldedCrop);
            _cropItem.OnHoldedCancelSignal.AddListener(OnUnholdedCrop);
        }

        private void SetBoostItems()
        {
            var data = new ProducingItemData();
            data.IncomingProducts.Add(_fieldModel.FertilizerProductId, 1);
            data.OutcomingProducts = _fieldModel.FertilizerProductId;
            if (jHardTutorial.IsTutorialCompleted)
            {
                _fertilizeItem.SetProduct(data, true, false);
                _fertilizeItem.IsAvailable = true;
                _fertilizeItem.transform.parent.gameObject.SetActive(!_fieldModel.IsFertilized);

                _fertilizeItem.OnDragSignal.AddListener(OnAgriculturalFieldOverCheck);
                _fertilizeItem.OnDragStartedSignal.AddListener(OnDrugStartedCallback);
                _fertilizeItem.OnDragEndedSignal.AddListener(OnDrugEndedCallback);
                _fertilizeItem.OnHoldedSignal.AddListener(OnHoldedFertilize);
                _fertilizeItem.OnHoldedCancelSignal.AddListener(OnUnholdedFertilize);
            }
            else
            {
                _fertilizeItem.transform.parent.gameObject.SetActive(false);
            }
        }

        public override void Init(IMapBuilding field)
        {
            base.Init(field);
            RemoveListeners();
            if (jHardTutorial.IsTutorialCompleted)
            {
                _nextFieldArrow.onClick.RemoveListener(SwitchOnNextField);
                _previousFieldArrow.onClick.RemoveListener(SwitchOnPreviousField);
                _nextFieldArrow.onClick.AddListener(SwitchOnNextField);
                _previousFieldArrow.onClick.AddListener(SwitchOnPreviousField);
            }

            _fieldModel = field as IAgriculturalField;

            _currentMode = GetCurrentMode(_fieldModel);
            _isNotEnough = false;

            SetTitle();

            _currencyObject.SetActive(false);

            _productionPanel.SetActive(true);
            _cropPanel.SetActive(false);
            _fertilizePanel.SetActive(false);

            currentFieldId = _fieldModel.MapID;

            _progressBar.gameObject.SetActive(false);


            switch (_fieldModel.CurrentState)
            {
                case AgriculturalFieldState.Empty:
                    FillProducts();
                    break;
                case AgriculturalFieldState.Progress3:
                    _productionPanel.SetActive(false);
                    _cropPanel.SetActive(true);
                    SetCropItem();
                    break;
                default:
                    _currencyObject.SetActive(true);
                    _productionPanel.SetActive(false);
                    _fertilizePanel.SetActive(true);
                    _progressBar.gameObject.SetActive(true);

                    SetSkippedMaterial();
                    SetBoostItems();
                    break;
            }
        }

        public void UpdatePanel()
        {
            SetTitle();


            _currentMode = GetCurrentMode(_fieldModel);

            _productionPanel.SetActive(true);
            _cropPanel.SetActive(false);
            _fertilizePanel.SetActive(false);

            switch (_fieldModel.CurrentState)
            {
                case AgriculturalFieldState.Empty:
                    FillProducts();
                    break;
                case AgriculturalFieldState.Progress3:
                    _productionPanel.SetActive(false);
                    _cropPanel.SetActive(true);
                    SetCropItem();
                    break;
                default:
                    _productionPanel.SetActive(false);
                    _fertilizePanel.SetActive(true);
                    SetSkippedMaterial();
                    SetBoostItems();
                    break;
            }
        }

        private void Update()
        {
            if (_fieldModel != null && _fieldModel.CurrentGrowingPlant != null)
                if (_fieldModel.GrowingTimeLeft > 0)
                {
                    _timerText.text = UiUtilities.GetFormattedTimeFromSeconds_M_S(_fieldModel.GrowingTimeLeft);
                    _progressBar.FillAmount = 1 - (_fieldModel.GrowingTimeLeft / _fieldModel.CurrentGrowingPlant.ProducingTime);
                    int skipPrice = jIntervalsData.GetCurrencyForTime(_fieldModel.GrowingTimeLeftInt);
                    _skipPrice.text = skipPrice != 0 ? skipPrice.ToString() : Singleton<LocalizationMLS>.Instance.GetText("FREE_LABEL");
                }
        }

        private void SetTitle()
        {
            if (_fieldModel.CurrentGrowingPlant == null)
            {
                _headerText.text = Singleton<LocalizationMLS>.Instance.GetText("AGRO_EMPTY");
            }
            else
            {
                _headerText.text = jProductsData.GetProduct(_fieldModel.CurrentGrowingPlant.OutcomingProducts).ProductName.ToUpper() + " " + Singleton<LocalizationMLS>.Instance.GetText("AGRO_FULL");
            }
        }

        public void UpdateSwitchArrows(int fieldsCount)
        {
            _nextFieldArrow.gameObject.SetActive(fieldsCount > 1 && jHardTutorial.IsTutorialCompleted);
            _previousFieldArrow.gameObject.SetActive(fieldsCount > 1 && jHardTutorial.IsTutorialCompleted);
        }

        public void HideProductItems()
        {
            foreach (var plantItem in _draggablePlantItems)
            {
                plantItem.OnEndDrag(null);
            }

            _fertilizeItem.OnEndDrag(null);
        }

        void OnAgriculturalFieldOverCheck(Vector3 position, IProducingItemData product)
        {
            if (_isNotEnough)
            {
                return;
            }

            var layerMask = 1 << LayerMask.NameToLayer("Buildings");
            var cachedInputManagerLocalPosition = position;
            var hit = InputTools.RaycastScene(cachedInputManagerLocalPosition, layerMask);
            if (hit.collider == null)
                return;

            var collisionGameObject = hit.collider.gameObject;
            if (collisionGameObject.layer != LayerMask.NameToLayer("Ground"))
            {
                var hitMOView = collisionGameObject.GetComponent<MapObjectView>();
                if (hitMOView != null)
                {
                    var agrcultureFieldView = hitMOView as AgriculturalFieldView;
                    if (agrcultureFieldView != null)
                    {
                        if (currentFieldId != null && currentFieldId != agrcultureFieldView.MapObjectModel.MapID)
                            return;
                        currentFieldId = null;
                        IAgriculturalField field = agrcultureFieldView.MapObjectModel as IAgriculturalField;
                        if (GetCurrentMode(field) == AgriculturalMode.Growing && _currentMode == AgriculturalMode.Growing)
                        {
                            var productCountKV = product.IncomingProducts.First();
                            int haveProductCount = jPlayerProfile.PlayerResources.GetProductCount(productCountKV.Key);
                            if (haveProductCount == 0 || haveProductCount < productCountKV.Value)
                            {
                                var price = new Price()
                                {
                                    PriceType = PriceType.OnlyResources,
                                    ProductsPrice = new Dictionary<Id<Product>, int>()
                                    {
                                        {productCountKV.Key, productCountKV.Value},
                                    }
                                };

                                jPopupsManager.Show(new NotEnoughResourcesPopupSettings(price), (result) =>
                                {
                                    if (result == PopupResult.Ok)
                                    {
                                        field.StartGrowing(product);
                                        jStartSpendedProductsAnimationSignal.Dispatch(Camera.main.WorldToScreenPoint(agrcultureFieldView.transform.position), product.IncomingProducts);
                                    }
                                });
                                NotEnoughResources();
                                return;
                            }
                            field.StartGrowing(product);
                            jStartSpendedProductsAnimationSignal.Dispatch(Camera.main.WorldToScreenPoint(agrcultureFieldView.transform.position), product.IncomingProducts);
                            Hide();
                        }
                        else if (GetCurrentMode(field) == AgriculturalMode.Harvesting && _currentMode == AgriculturalMode.Harvesting)
                        {
                            TryHarvest(agrcultureFieldView);
                        }
                        else if (GetCurrentMode(field) == AgriculturalMode.Fertilize
                            && _currentMode == AgriculturalMode.Fertilize && !field.IsFertilized)
                        {
                            if (jPlayerProfile.PlayerResources.GetProductCount(field.FertilizerProductId) == 0)
                            {
                                var price = new Price()
                                {
                                    PriceType = PriceType.OnlyResources,
                                    ProductsPrice = new Dictionary<Id<Product>, int>()
                                    {
                                        {field.FertilizerProductId, 1},
                                    }
                                };

                                jPopupsManager.Show(new NotEnoughResourcesPopupSettings(price), (result) =>
                                {
                                    if (result == PopupResult.Ok)
                                    {
                                        field.FertilizeGrowingTimer();
                                        StartSpendProductAnimation(agrcultureFieldView.transform.position, field.FertilizerProductId, 1);
                                    }
                                });
                                NotEnoughResources();
                                return;
                            }
                            field.FertilizeGrowingTimer();
                            StartSpendProductAnimation(agrcultureFieldView.transform.position, field.FertilizerProductId, 1);
                        }
                        Hide();
                    }
                }
            }
        }

        private void StartSpendProductAnimation(Vector3 position, Id<Product> productId, int count)
        {
            jStartSpendedProductsAnimationSignal.Dispatch(Camera.main.WorldToScreenPoint(position), new Dictionary<Id<Product>, int>()
            {
                { productId, count }
            });
        }

        void TryHarvest(AgriculturalFieldView agriculturalFieldView)
        {
            var agriculturalField = agriculturalFieldView.MapObjectModel as AgriculturalField;

            if (!jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(agriculturalField.CurrentGrowingPlant.Amount))
            {
                jPopupsManager.Show(new NotEnoughSpacePopupSettings(), (result) =>
                {
                    if (result == PopupResult.Ok)
                    {
                        jSignalShowWarehousePanel.Dispatch(true);
                    }
                });
                NotEnoughResources();
                return;
            }

            agriculturalField.StartHarvesting();
            Hide();
        }
    }
}
