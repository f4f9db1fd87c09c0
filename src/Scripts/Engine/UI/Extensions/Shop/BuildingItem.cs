using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.Engine.UI.Components;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using strange.extensions.signal.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.BuildingsShopPanel
{
    /// <summary>
    /// Класс предназначен для отрисовки итема строения в магазине строений.
    /// </summary>
    public class BuildingItem : GameObjectPullable, IPointerClickHandler, IPointerDownHandler
    {
        /// <summary>
        /// Выбрана ли иконка строения?
        /// </summary>
        private bool _isSelected = true;
        /// <summary>
        /// Активная вкладка.
        /// </summary>
        [SerializeField] private BuildingItemTab _activeTab;
        /// <summary>
        /// Неактивная вкладка.
        /// </summary>
        [SerializeField] private BuildingItemTab _inactiveTab;
        /// <summary>
        /// Кнопка покупки.
        /// </summary>
        [SerializeField] private PriceButton _priceButton;
        /// <summary>
        /// Новое строение.
        /// </summary>
        [SerializeField] private GameObject _newSticker;
        /// <summary>
        /// Лимит постройки строений.
        /// </summary>
        [SerializeField] private GameObject _maxCountBuildingsBuild;
        /// <summary>
        /// Требуемый уровень.
        /// </summary>
        [Space(10)]
        [SerializeField] private GameObject _requiredLevelGameObject;
        /// <summary>
        /// Текст требуемого уровня.
        /// </summary>
        [SerializeField] private TextMeshProUGUI _requiredLevelText;
        /// <summary>
        /// Требуемая энергия.
        /// </summary>
        [Space(10)]
        [SerializeField] private GameObject _requiredPowerGameObject;
        /// <summary>
        /// Текст нужного запаса энергии.
        /// </summary>
        [SerializeField] private TextMeshProUGUI _requiredPowerText;
        /// <summary>
        /// Оттенки серого.
        /// </summary>
        [SerializeField] private Material _grayscaleMaterial;
        /// <summary>
        /// Кнопка с информацией по строениям
        /// </summary>
        [SerializeField]
        [Tooltip("Кнопка с информацией о производимых продуктах")]
        private Button _infoButton;

        /// <summary>
        /// Кэш монобехавиора.
        /// </summary>
        private CacheMonobehavior _cacheMonobehavior;
        /// <summary>
        /// Атлас с изображением строения.
        /// </summary>
        private AtlasSprite _currnetBuildingAtlasSprite;
        /// <summary>
        /// Цена для монобехавиора.
        /// </summary>
        private IObjectWithPrice _mapObjectPrice;
        /// <summary>
        /// Новые строения.
        /// </summary>
        private INewShopBuildItem _newShopBuildItem;
        /// <summary>
        /// Профиль игрока.
        /// </summary>
        private IPlayerProfile _playerProfile;
        /// <summary>
        /// Игнорировать флаг выбора иконки строения(в связи с тем что в симуляторе тулбоксных смартфонов раскспиватс не наглядно).
        /// </summary>
        private bool _ignoreSelect;

        /// <summary>
        /// Сигнал о том что было покупка строения.
        /// </summary>
        public Signal<BuildingItem> SignalOnBuyBuilding = new Signal<BuildingItem>();
        /// <summary>
        /// Сигнал об изменении состояния выбора.
        /// </summary>
        public Signal<BuildingItem> SignalOnSelectChanged = new Signal<BuildingItem>();
        /// <summary>
        /// Сигнал, оповещающий о нажатии на кнопку информации.
        /// </summary>
        public Signal<BuildingItem> SignalOnInfoButtonClick = new Signal<BuildingItem>();

        /// <summary>
        /// Кнопка с информацией по строениям
        /// </summary>
        public Button InfoButton
        {
            get {return _infoButton;}
        }

        /// <summary>
        /// Кэшированный монобехавиор.
        /// </summary>
        public CacheMonobehavior CacheMonobehavior
        {
            // Created on first access and reused for the lifetime of the item.
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }
        /// <summary>
        /// Текущий игровой объект.
        /// </summary>
        public IMapObject CurrentMapObject { get; private set; }
        /// <summary>
        /// Выбрано ли текущее строение?
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected;}            
            set
            {
                // Only a real change dispatches SignalOnSelectChanged and switches the tabs, so
                // assigning the current value again does nothing.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    // Listeners are notified before the tabs are switched, so they already see the
                    // new IsSelected value while the old tab is still shown.
                    SignalOnSelectChanged.Dispatch(this);
                    OnChangeSelectedState();
                }
            }
        }
        /// <summary>
        /// Цена игрового строения.
        /// </summary>
        public IObjectWithPrice MapObjectPrice
        {
            get { return _mapObjectPrice; }
        }
        /// <summary>
        /// Состояние постройки игрового объекта.
        /// </summary>
        public BuildingState BuildingState { get; set; }
        /// <summary>
        /// Обновить итем.
        /// </summary>
        /// <param name="iconsManager"> Менеджер иконок скриптового окружения</param>
        /// <param name="newBuildings">Новые строения.</param>
        /// <param name="buildingsShopItemData">Дата для обновления элемента.</param>
        /// <param name="playerProfile">Профиль игрока.</param>
        public void UpdateItem(IBuildingsIconsManager iconsManager, INewShopBuildItem newBuildings, BuildingsShopItemData buildingsShopItemData, IPlayerProfile playerProfile)
        {
            // Проверка для строений.
            if (buildingsShopItemData.MapObjectData == null)
                throw new ArgumentException("mapObject is null!");

            // Must be set first: the switch below, SetBuildingsCount, SetPrice and the "new"
            // sticker check all read CurrentMapObject.
            CurrentMapObject = buildingsShopItemData.MapObjectData;

            // Проверить нужна ли кнопка информации
            switch (CurrentMapObject.MapObjectType)
            {
                // Only factories, agricultural fields and mines show the info button. Every other
                // type hides it explicitly, because a pooled item may still show it from its
                // previous object.
                case MapObjectintTypes.Factory:
                case MapObjectintTypes.AgriculturalField:
                case MapObjectintTypes.Mine:
                    _infoButton.gameObject.SetActive(true);
                    break;
                default:
                    _infoButton.gameObject.SetActive(false);
                    break;
            }

            // Запомнить данные.
            _newShopBuildItem = newBuildings;
            // The state comes ready from the data here. RefreshItem recomputes it instead.
            BuildingState = buildingsShopItemData.BuildingState;
            _playerProfile = playerProfile;
            // Геттинг текстуры.
            _currnetBuildingAtlasSprite = iconsManager.GetBuildingSprite(buildingsShopItemData.MapObjectData.ObjectTypeID, buildingsShopItemData.MapObjectData.Level);
            // Проверить на размер обьекта.
            bool isSmartScale = buildingsShopItemData.MapObjectData.Dimensions.X <= 2;
            // Обновить активную вкладку.
            _activeTab.BuildingImage.Image = _currnetBuildingAtlasSprite;
            // Smart scale is used only for objects at most 2 cells wide on X. For example, a width
            // of 2 gives true and a width of 3 gives false.
            _activeTab.BuildingImage.IsSmartScale = isSmartScale;

            // Обновить текстуру из неактивной вкладки.
            _inactiveTab.BuildingImage.Image = _currnetBuildingAtlasSprite;
            _inactiveTab.BuildingImage.IsSmartScale = isSmartScale;

            // Обновить итем.
            UpdateItem(buildingsShopItemData.UnlockLevel, buildingsShopItemData.CurrentBuildingsCount, buildingsShopItemData.LimitBuildingCount);
        }
        /// <summary>
        /// Обновить элемент при определённых обстоятельствах.
        /// </summary>
        /// <param name="requiredLevel">Требуемый уровень.</param>
        /// <param name="currentBuildingsCount">Текущее количество построек.</param>
        /// <param name="maxBuildingsCount">Лимит постройки строений.</param>
        /// <param name="isNotEnoughPower">Недостаточно энергии.</param>
        public void RefreshItem(int requiredLevel, int currentBuildingsCount, int maxBuildingsCount, bool isNotEnoughPower)
        {
            // Lack of power overrides the level and count checks entirely.
            if (isNotEnoughPower)
            {
                BuildingState = BuildingState.NotEnoughPower;
            }
            else
            {
                // _playerProfile is only assigned in UpdateItem, so RefreshItem must not be called
                // before the item has been filled once.
                BuildingState = GetCurrentBuildingState(_playerProfile.CurrentLevelData.CurrentLevel, requiredLevel, currentBuildingsCount, maxBuildingsCount);
            }

            UpdateItem(requiredLevel, currentBuildingsCount, maxBuildingsCount);
        }
        /// <summary>
        /// Получить состояние постройки игрового объекта.
        /// </summary>
        /// <param name="currentLevel">Текущий уровень.</param>
        /// <param name="requiredLevel">Требуемый уровень.</param>
        /// <param name="currentBuildingsCount">Текущее количество построек.</param>
        /// <param name="maxBuildingsCount">Лимит построек.</param>
        /// <returns></returns>
        private BuildingState GetCurrentBuildingState(int currentLevel, int requiredLevel, int currentBuildingsCount, int maxBuildingsCount)
        {
            // Below the limit, the player's level alone decides the state. A current level equal
            // to the required level is enough to build.
            if (currentBuildingsCount < maxBuildingsCount)
            {
                // Проверить текущий уровень на доступность строения
                bool accessible = currentLevel >= requiredLevel;
                return (accessible) ? BuildingState.CanBeBuild : BuildingState.UnlockAt;
            }
            // Проверить если лимита по постройкам бесконечно то
            return requiredLevel != -1 ? BuildingState.UnlockAt : BuildingState.MaxCount;
        }
        /// <summary>
        /// Обновить итем.
        /// </summary>
        /// <param name="requiredLevel">Требуемый уровень.</param>
        /// <param name="currentBuildingsCount">Текущее количество построек.</param>
        /// <param name="maxBuildingsCount">Лимит постройки строений.</param>
        private void UpdateItem(int requiredLevel, int currentBuildingsCount, int maxBuildingsCount)
        {
            // Задать количество строений.
            SetBuildingsCount(currentBuildingsCount, maxBuildingsCount);

            // Проверка состояния строения.
            switch (BuildingState)
            {
                // Each state sets every overlay and both materials explicitly, because a reused
                // item can arrive here from any other state.
                case BuildingState.MaxCount:
                    _maxCountBuildingsBuild.SetActive(true);
                    _requiredLevelGameObject.SetActive(false);
                    _requiredPowerGameObject.SetActive(false);
                    _priceButton.gameObject.SetActive(false);
                    _activeTab.BuildingImage.material = _grayscaleMaterial;
                    _inactiveTab.BuildingImage.material = _grayscaleMaterial;
                    _newSticker.SetActive(false);
                    break;
                case BuildingState.UnlockAt:
                    _maxCountBuildingsBuild.SetActive(false);
                    _requiredLevelGameObject.SetActive(true);
                    _requiredPowerGameObject.SetActive(false);
                    _priceButton.gameObject.SetActive(false);
                    _activeTab.BuildingImage.material = _grayscaleMaterial;
                    _inactiveTab.BuildingImage.material = _grayscaleMaterial;
                    _newSticker.SetActive(false);
                    // Уровень для того чтобы был понятный текст при показе игроку (уровни в конфиге начинаются с нуля, а игроку показываются с 1)
                    int levelToShow = requiredLevel + 1;
                    // Config level 4 is shown as 5. The label and the number are joined with a
                    // space and uppercased.
                    string levelString = Singleton<LocalizationMLS>.Instance.GetText("BUILDINGSHOP_ITEM_LABEL_UNLOCKS_AT_LVL");
                    _requiredLevelText.text = $"{levelString} { levelToShow}".ToUpper();
                    break;
                case BuildingState.CanBeBuild:
                    _maxCountBuildingsBuild.SetActive(false);
                    _requiredLevelGameObject.SetActive(false);
                    _requiredPowerGameObject.SetActive(false);
                    _priceButton.gameObject.SetActive(true);
                    // A null material returns both images to their default look instead of
                    // grayscale.
                    _activeTab.BuildingImage.material = null;
                    _inactiveTab.BuildingImage.material = null;
                    // SetPrice is only reached in this state, so MapObjectPrice keeps its previous
                    // value while the item is in any other state.
                    SetPrice();
                    break;
                case BuildingState.NotEnoughPower:
                    _maxCountBuildingsBuild.SetActive(false);
                    _requiredLevelGameObject.SetActive(false);
                    _requiredPowerGameObject.SetActive(true);
                    _priceButton.gameObject.SetActive(false);
                    _activeTab.BuildingImage.material = _grayscaleMaterial;
                    _inactiveTab.BuildingImage.material = _grayscaleMaterial;
                    _newSticker.SetActive(false);
                    _requiredPowerText.text = Singleton<LocalizationMLS>.Instance.GetText("BUILDINGSHOP_ITEM_LABEL_REQUIRES_MORE_POWER");
                    break;
            }
            // Проверить является ли новым строением
            bool isNewMapObject = _newShopBuildItem.IsNewBuilding(CurrentMapObject.ObjectTypeID);
            // This runs after the switch, so it decides the final sticker visibility in every
            // state. The sticker shows only for a new type with none built yet.
            _newSticker.SetActive(isNewMapObject && currentBuildingsCount == 0);
        }
        /// <summary>
        /// Получить игровой объект кнопки по покупке.
        /// </summary>
        public GameObject GetBuyButtonGameObject()
        {
            return _priceButton.gameObject;
        }
        /// <summary>
        /// Задать количество построек на панель.
        /// </summary>
        /// <param name="currentBuildingsCount">Текущее количество построек.</param>
        /// <param name="maxBuildingsCount">Максимальный лимит построек.</param>
        private void SetBuildingsCount(int currentBuildingsCount, int maxBuildingsCount)
        {
            string countString = string.Empty;
            // A limit of -1 means no counter is shown. For example, 3 of 5 appends " 3/5" to the
            // uppercased name.
            if (maxBuildingsCount != -1)
            {
                countString = $" {currentBuildingsCount}/{maxBuildingsCount}";
            }

            string name = CurrentMapObject.Name.ToUpper() + countString;
            _activeTab.BuildingTitle.text = name;
            _inactiveTab.BuildingTitle.text = name;
        }
        /// <summary>
        /// Задать цену игрового строения.
        /// </summary>
        private void SetPrice()
        {
            // The price comes from a cast of the map object. An object that does not implement
            // IObjectWithPrice throws here, but only once it becomes buildable.
            _mapObjectPrice = CurrentMapObject as IObjectWithPrice;
            if (_mapObjectPrice == null)
                throw new NullReferenceException($"Map Object without price! {CurrentMapObject.ObjectTypeID}");

            _priceButton.ShowFreeLabel = false;
            // Only the soft price is displayed, and the free label is always hidden.
            _priceButton.Price = _mapObjectPrice.Price.SoftPrice;
        }
        /// <summary>
        /// Пробуждение игрового объекта.
        /// </summary>
        protected void Awake()
        {
            // Проверка активного таба
            if (_activeTab == null)
                throw new NullReferenceException("Active tab null!");

            // Проверка неактивного таба
            if (_inactiveTab == null)
                throw new NullReferenceException("Inacitve tab null");

            // Проверка PriceButton
            if (_priceButton == null)
                throw new NullReferenceException("Price button is null!");

            // Проверочка оттенков серого.
            if (_grayscaleMaterial == null)
                throw new NullReferenceException("Gray Scale material is null!");

            // Стикер нового строения.
            if (_newSticker == null)
                throw new NullReferenceException("New Stiker GO is null!");

            // Лимит по постройкам достигнут.
            if (_maxCountBuildingsBuild == null)
                throw new NullReferenceException("Max Count Buildings GO is null!");

            // Сообщение, что нужен более высокий уровень.
            if (_requiredLevelGameObject == null)
                throw new NullReferenceException("Required Level GO is null!");

            // Требуемый уровень.
            if (_requiredLevelText == null)
                throw new NullReferenceException("Required LEvel Text is null!");

            // Subscribed once per instance. OnPush clears only this item's own signals, so this
            // listener stays across pool cycles.
            _priceButton.SignalOnButtonClick.AddListener(OnBuyButtonClick);
        }
        /// <summary>
        /// На нажатие кнопки покупки.
        /// </summary>
        private void OnBuyButtonClick(PriceButton priceButton)
        {
            // Buying a building marked as new removes it from the new list and hides the sticker
            // before listeners are told about the purchase.
            if (_newSticker.activeSelf)
            {
                _newShopBuildItem.RemoveBuildingFromNew(CurrentMapObject.ObjectTypeID);
                _newSticker.SetActive(false);
            }
            SignalOnBuyBuilding.Dispatch(this);
        }
        /// <summary>
        /// На изменения состояния выбора.
        /// </summary>
        private void OnChangeSelectedState()
        {
            // Exactly one of the two tabs is visible at any time.
            _activeTab.gameObject.SetActive(_isSelected);
            _inactiveTab.gameObject.SetActive(!_isSelected);
        }
        /// <summary>
        /// При извлечении из пула.
        /// </summary>
        public override void OnPop()
        {
            base.OnPop();
            _newSticker.SetActive(false);
            // _isSelected starts as true, so the first pop of a fresh instance passes through the
            // setter and switches the tabs. Later pops only do so if the item was left selected.
            IsSelected = false;
        }
        /// <summary>
        /// При возврате в пул.
        /// </summary>
        public override void OnPush()
        {
            // Очистить сигнал.
            SignalOnSelectChanged.RemoveAllListeners();
            // All subscribers are dropped so that a reused item does not notify the owner it had
            // before being returned to the pool.
            SignalOnSelectChanged.RemoveAllOnceListeners();

            SignalOnBuyBuilding.RemoveAllListeners();
            SignalOnBuyBuilding.RemoveAllOnceListeners();

            SignalOnInfoButtonClick.RemoveAllListeners();
            SignalOnInfoButtonClick.RemoveAllOnceListeners();

            // Удалить данные.
            CurrentMapObject = null;
            // Releases sprite references so the pooled item does not keep the old atlas image.
            _currnetBuildingAtlasSprite = null;
            _activeTab.BuildingImage.Image = null;
            _inactiveTab.BuildingImage.Image = null;
            _activeTab.BuildingImage.material = null;
            // The base push runs last, after this item's data has been cleared.
            base.OnPush();
        }
        /// <summary>
        /// На нажатие указателя мыши.
        /// </summary>
        /// <param name="eventData">Параметры события.</param>
        public void OnPointerClick(PointerEventData eventData)
        {
            // A press on a selected item has already deselected it in OnPointerDown. The click
            // that follows only consumes the flag, so it does not select the item again.
            if (!_ignoreSelect)
            {
                IsSelected = !IsSelected;

                // Проверим невыбрано ли активное нововведение
                if (_newSticker.activeSelf)
                {
                    // Unlike a purchase, this only updates the new list. The sticker stays visible
                    // until the item is next updated.
                    _newShopBuildItem.RemoveBuildingFromNew(CurrentMapObject.ObjectTypeID);
                }
            }
            else
            {
                _ignoreSelect = false;
            }
        }
        /// <summary>
        /// На нажатие указателя мыши.
        /// </summary>
        /// <param name="eventData">Дата события.</param>
        public void OnPointerDown(PointerEventData eventData)
        {
            // Проверка на уже выбранное строение, для эмуляции игры в симуляторе тулбокса.
            if (IsSelected)
            {
                // A press fires before the click. Deselecting here and setting the flag makes a
                // tap on a selected item end up deselected.
                IsSelected = false;
                _ignoreSelect = true;
            }
        }
        /// <summary>
        /// Метод клика на кнопку с информацией
        /// </summary>
        public void OnInfoButtonClick()
        {
            SignalOnInfoButtonClick.Dispatch(this);
        }
    }
}
