namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.Mines
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.LanraRa.Utilities;
    using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
    using Assets.Scripts.Engine.Analytics.Model;
    using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
    using AllaVex.GameLogic.Crystals.Impl;
    using AllaVex.GameLogic.Production;
    using AllaVex.GameLogic.ServerCommunication.Models.Api;
    using Newtonsoft.Json;

    /// <summary>
    /// Объект с экономикой - заведение для производства валюты
    /// </summary>
    public class MineObject: MapBuilding, IMineObject
    {
        [JsonProperty("rules")]
        public ProductionRules ProductionRules = new ProductionRules();
        private bool _isEnabledEnergy;
        private IProducingItemData _cachedStartProducingItemData;

        /// <summary>
        /// Проверка, свободны ли все слоты от задач на производство
        /// </summary>
        public bool IsProductionEmpty
        {
            get
            {
                return CurrentProduceSlots.All(slot => slot.ItemDataIsProducing == null);
            }
        }

        /// <summary>
        /// Есть ли готовая продукция в каком либо слоте
        /// </summary>
        public bool HasProductsToCollect
        {
            get { return CurrentProduceSlots.Any(slot => slot.IsFinishedProduce); }
        }

        /// <summary>
        /// Проверка слотов на производство
        /// </summary>
        /// <returns>идет ли производство хотя бы в одном слоте</returns>
        public bool IsProduced()
        {
            return CurrentProduceSlots.Where(x => x.CurrentProducingTime > 0).Count() > 0;
        }

        /// <summary>
        /// получить текущий слот с производимым ресурсом, с наименьшим оставшимся временем
        /// </summary>
        public IProduceSlot GetCurrentSlot()
        {
            if (IsProduced() == false)
            {
                return null;
            }
            return CurrentProduceSlots.Where(x => x.CurrentProducingTime > 0).OrderBy(x => x.CurrentProducingTime).First();
        }

        /// <summary>
        /// Нуждается ли объект в дороге
        /// </summary>
        public override bool IsNeedRoad
        {
            get
            {
                return true;
            }
        }

        public int SlotPremiumPrice
        {
            get
            {
                return ProductionRules.SlotPremiumPrice;
            }
        }
        public List<IProducingItemData> AvaliableProducingGoods
        {
            get
            {
                return ProductionRules.AvaliableProducingGoods;
            }
            set
            {
                ProductionRules.AvaliableProducingGoods = value;
            }
        }

        public MineObject ()
        {
            CurrentProduceSlots = new List<IProduceSlot>();
            AvaliableProducingGoods = new List<IProducingItemData>();
        }
        #region MapObjectIntTypeTypeImplementation

        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.Mine; }
            set
            {
            }
        }
        #endregion

        /// <summary>
        /// Максимально-возможное количество слотов производства
        /// </summary>
        [JsonProperty("slots_count")]
        public int MaximalSlotsCount { get; set; }

        /// <summary>
        /// Доступное количество слотов
        /// </summary>
        [JsonProperty("slots_avaible")]
        public int AvailableSlotsCount { get; set; }

        [JsonProperty("free_slots")]
        public int FreeSlotsCout { get; set; }

        /// <summary>
        /// Потребление единиц электроэнергии
        /// </summary>
        [JsonProperty("energy_use")]
        public int EnergyUsage { get; set; }

        /// <summary>
        /// запитана ли постройка
        /// </summary>
        [JsonProperty("energy")]
        public bool IsEnabledEnergy
        {
            get { return _isEnabledEnergy; }
            set
            {
                _isEnabledEnergy = value;
                try
                {
                    if (jSignalOnBuildingElectricityChanged != null)
                    {
                        jSignalOnBuildingElectricityChanged.Dispatch(this, value);
                    }
                }
                catch(Exception e)
                {
                    Debug.LogError(e.Message + "\n" + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Текущие слоты производства
        /// </summary>
        [JsonProperty("produce_slot")]
        public List<IProduceSlot> CurrentProduceSlots { get; set; }

        [Inject]
        public SignalOnBuildingElectricityChanged jSignalOnBuildingElectricityChanged { get; set; }
        [Inject]
        public Controllers.SignalOnMineProduceSlotStarted jSignalOnMineProduceSlotStarted { get; set; }
        [Inject]
        public virtual ProductReadySignal jProductReadySignal { get; set; }
        [Inject]
        public Controllers.SignalMineShipSlot jSignalMineShipSlot { get; set; }
        [Inject]
        public AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural.OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }
        [Inject]
        public SignalPushProductionFinished jSignalPushProductionFinished { get; set; }
        [Inject]
        public Controllers.SignalOnMineProduceSlotFinished jSignalOnMineProduceSlotFinished { get; set; }
        [Inject]
        public SignalPushProductionStarted jSignalPushProductionStarted { get; set; }
        [Inject]
        public Controllers.SignalMineSlotUnlocked jSignalMineSlotUnlocked { get; set; }
        [Inject]
        public AllaVex.GameLogic.Common.Controllers.Signals.SignalOnNanoGemsDropped jSignalOnNanoGemsDropped { get; set; }
        [Inject]
        public Products.Models.api.IProductsData jProductsData { get; set; }
        [Inject]
        public AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories.SignalOnStartProduceGoodOnFactory jSignalOnStartProduceGoodOnFactory { get; set; }

        public override void OnInitOnMap(IMapObject prototype)
        {
            base.OnInitOnMap(prototype);
            if (CurrentProduceSlots == null)
            {
                CurrentProduceSlots = new List<IProduceSlot>();
            }
        }

        /// <summary>
        /// Ручное заполнение данных
        /// </summary>
        public override void InitFromPrototype(IMapObject prototype)
        {
            base.InitFromPrototype(prototype);
            MineObject mine = (MineObject)prototype;
            
            MaximalSlotsCount = mine.MaximalSlotsCount;
            ProductionRules.SlotPremiumPrice = mine.SlotPremiumPrice;
            AvaliableProducingGoods = mine.AvaliableProducingGoods;
            FreeSlotsCout = mine.FreeSlotsCout;


        }

        /// <summary>
        /// Инициализация таймеров на уже построенных обьектах
        /// </summary>
        public override void InitializeBuildingTimers()
        {
            AddMissingSlots();
            base.InitializeBuildingTimers();
            foreach (IProduceSlot slot in CurrentProduceSlots)
            {
                if (slot.ResumeProduceGood())
                {
                    slot.OnFinishProduceGood.AddListener(OnFinishProduceGoodLocal);
                    jSignalPushProductionStarted.Dispatch(MapObjectType, slot.ItemDataIsProducing, slot.CurrentProducingTime);

                }
                if (slot.IsFinishedProduce)
                {
                    OnFinishProduceGoodLocal(slot, slot.ItemDataIsProducing);
                }
            }
        }

        protected override void CopyMembersTo(IMapObject result)
        {
            base.CopyMembersTo(result);
            var toCopy = (MineObject) result;
            toCopy.ProductionRules = ProductionRules;
            toCopy.MaximalSlotsCount = MaximalSlotsCount;
            toCopy.AvailableSlotsCount = AvailableSlotsCount = 1;
            toCopy.CurrentProduceSlots = new List<IProduceSlot>(CurrentProduceSlots);
            toCopy.AvaliableProducingGoods = AvaliableProducingGoods;
            toCopy.EnergyUsage = EnergyUsage;
            toCopy.FreeSlotsCout = FreeSlotsCout;
        }
        public override object Clone()
        {
            var item = Binder.GetInstance<IMineObject>();
            CopyMembersTo(item);

            return item;
        }

        protected virtual void OnFinishProduceGoodLocal(IProduceSlot sender, IProducingItemData producingItemData)
        {
            jServerCommunicator.VerifyProduceGood(() => sender.Id.ToString(), (time) =>
            {
                sender.CurrentProducingTime = 0;
                sender.RefreshTimerTimeout();
            });

            sender.OnFinishProduceGood.RemoveListener(OnFinishProduceGoodLocal);
            jProductReadySignal.Dispatch(sender, MapID);
            Debug.Log("Производство продукта " + sender.ItemDataIsProducing.OutcomingProducts.Value + " завершено.");
            sender.ClearSlot();
            jSignalMineShipSlot.Dispatch(MapID, sender.SlotId);
            jSignalPushProductionFinished.Dispatch(MapObjectType, producingItemData);
            jSignalOnMineProduceSlotFinished.Dispatch(MapID);
        }

        /// <summary>
        /// Добавляет слоты производства
        /// </summary>
        private void AddMissingSlots()
        {
            List<IProduceSlot> newProduceSlots = new List<IProduceSlot>();

            // Кэшируем добавленные ID для производства уникальности слотов:
            List<Id<IProduceSlot>> currentSlotIds = null;

            for (int id = 1; id <= AvailableSlotsCount; id++)
            {
                IProduceSlot slot = CreateSlot(ref currentSlotIds, id);
                if (slot != null)
                {
                    newProduceSlots.Add(slot);
                }
            }

            if (AvailableSlotsCount < MaximalSlotsCount)
            {
                IProduceSlot slot = CreateSlot(ref currentSlotIds, AvailableSlotsCount + 1, false);
                if (slot != null)
                {
                    slot.UnlockPremiumPrice = SlotPremiumPrice;
                    slot.IsUnlocked = false;

                    newProduceSlots.Add(slot);
                }
            }

            if (newProduceSlots.Count > 0)
            {
                CurrentProduceSlots.AddRange(newProduceSlots);
            }
        }

        private IProduceSlot CreateSlot(ref List<Id<IProduceSlot>> currentSlotIds, int id, bool isUnlocked = true)
        {
            if (currentSlotIds == null)
            {
                currentSlotIds = CurrentProduceSlots.Select(currentProduceSlot => currentProduceSlot.SlotId).ToList();
            }

            if (currentSlotIds.Contains(id))
            {
                return null;
            }

            IProduceSlot slot = Binder.GetInstance<IProduceSlot>();
            slot.SlotId = new Id<IProduceSlot>(id);
            slot.IsUnlocked = isUnlocked;

            return slot;
        }

        /// <summary>
        /// Вычисляет слот по его ИД
        /// </summary>
        /// <param name="slotId">ИД слота</param>
        /// <returns>Слот</returns>
        protected virtual IProduceSlot GetProduceSlot(Id<IProduceSlot> slotId)
        {
            foreach (var slot in CurrentProduceSlots)
            {
                if (slot.SlotId == slotId)
                {
                    return slot;
                }
            }
            return null;
        }

        [Inject]
        public AllaVex.GameLogic.BuildingSystem.City.Models.Api.ICityPopulation jCityPopulation { get; set; }
        /// <summary>
        /// Запускает производство продукта в слоте
        /// </summary>
        /// <param name="producingItemData">производимая продукция</param>
        /// <param name="slotId">ИД слота</param>
        public void StartProduceGood(IProducingItemData producingItemData, Id<IProduceSlot> slotId, Action onSuccess = null, Action onFailure = null)
        {
            var produceSlot = GetProduceSlot(slotId);
            if (produceSlot == null)
            {
                Debug.Log("Шахта: Не найден слот с ID " + slotId + " добыча продукции не запущена");
                return;
            }

            if (produceSlot.IsWaitingResponse)
            {
                Debug.LogWarning("Какой-то из запросов всё ещё выполняется, делать запуск производства в таких условиях не безопасно; Производство продукта не начато");
                return;
            }

            var slots = GetFreeEnabledSlotsCout();
            Debug.Log("Шахта: попытка запуска добычи продукции");
            if (slots > 0)
            {
                _cachedStartProducingItemData = producingItemData.Clone() as IProducingItemData;
                int mineProductionRateToSeconds = UnityEngine.Mathf.CeilToInt(producingItemData.ProducingTime);
                Debug.Log("Mine: Start production on server");
                jServerCommunicator.StartProduceGood(GetMapIDString, produceSlot.SlotId,
                producingItemData.OutcomingProducts, (id, t) =>
                {
                    produceSlot.Id = id;
                    jSignalPushProductionStarted.Dispatch(MapObjectType, producingItemData, produceSlot.CurrentProducingTime);
                });
                StartProduceGoodLocal(mineProductionRateToSeconds, produceSlot);
                produceSlot.SetBoost(ECrystallColor.NONE);
                jSignalOnStartProduceGoodOnFactory.Dispatch(
                    new ProdactionStartInfo(ObjectTypeID.Value, Name, producingItemData));
            }
            else
            {
                Debug.Log("Шахта: Нет свободных слотов для добычи продукции... Добыча продукции не запущена");
            }
        }

        protected virtual void StartProduceGoodLocal(float timeToProduce, IProduceSlot produceSlot)
        {
            Debug.Log("Шахта: сервер одобрил запуск добычи продукции, начинаем...");

            if (produceSlot != null && _cachedStartProducingItemData != null)
            {
                produceSlot.OnFinishProduceGood.AddListener(OnFinishProduceGoodLocal);
                produceSlot.OnStartProduceGood.AddListener(OnStartProduceGoodLocal);


                produceSlot.StartProduceGood(_cachedStartProducingItemData, timeToProduce, (int) timeToProduce);
                produceSlot.MakeFirstFakeTick();
            }
        }
        protected virtual void OnStartProduceGoodLocal()
        {
            jSignalOnMineProduceSlotStarted.Dispatch(MapID);
        }

        protected override void FinishBuilding()
        {
            base.FinishBuilding();

            if (Level != 0)
            {
                AvailableSlotsCount = UnityEngine.Mathf.Clamp(AvailableSlotsCount + FreeSlotsCout, 0, MaximalSlotsCount);

                if (CurrentProduceSlots[CurrentProduceSlots.Count - 1].IsUnlocked)
                {
                    IProduceSlot newSlot = Binder.GetInstance<IProduceSlot>();
                    newSlot.SlotId = new Id<IProduceSlot>(AvailableSlotsCount);
                    newSlot.IsUnlocked = true;

                    CurrentProduceSlots.Add(newSlot);

                }
                else
                {
                    IProduceSlot lockedSlot = CurrentProduceSlots.FirstOrDefault((s) => !s.IsUnlocked);
                    if (lockedSlot == null)
                        return;

                    lockedSlot.IsUnlocked = true;

                    AddMissingSlots();
                }
            }
            else
            {
                AddMissingSlots();
            }
        }

        protected override void BuildFinishVerificated(BuildingBuildResponce result)
        {
            var mineForBuild = result.Building as IBuildingWithElectricity;
            if (mineForBuild != null)
            {

                _isEnabledEnergy = mineForBuild.IsEnabledEnergy;
            }
            base.BuildFinishVerificated(result);
            jSignalOnBuildingElectricityChanged.Dispatch(this, _isEnabledEnergy);
        }
        public void ShipProduct(int slotId, Action<IProduceSlot> onSuccess)
        {
            IProduceSlot curSlot = CurrentProduceSlots.Find((curr) => curr.Id == slotId);
            jServerCommunicator.ShipProductFromFactory(() => curSlot.Id.ToString(), (nanoGems) =>
            {
                if (nanoGems > 0)
                {
                    jSignalOnNanoGemsDropped.Dispatch(nanoGems);
                }
                curSlot.Id = 0;
            });

            Debug.Log("Продукта " + curSlot.ItemDataIsProducing.OutcomingProducts.Value + " в корзине: " + jPlayerProfile.PlayerResources.GetProductCount(curSlot.ItemDataIsProducing.OutcomingProducts));
            jPlayerProfile.PlayerResources.AddProduct(curSlot.ItemDataIsProducing.OutcomingProducts, curSlot.ItemDataIsProducing.Amount);
            Debug.Log("Продукт " + curSlot.ItemDataIsProducing.OutcomingProducts.Value + " собран. Всего продукта: " + jPlayerProfile.PlayerResources.GetProductCount(curSlot.ItemDataIsProducing.OutcomingProducts));

            jPlayerProfile.CurrentLevelData.AddExperience(jProductsData.GetProduct(curSlot.ItemDataIsProducing.OutcomingProducts).ExperienceUp * curSlot.ItemDataIsProducing.Amount, true);
            Id<Product> productId = curSlot.ItemDataIsProducing.OutcomingProducts;
            int amount = curSlot.ItemDataIsProducing.Amount;

            curSlot.ItemDataIsProducing = null;
            jOnProductProduceAndCollectSignal.Dispatch(this, productId, amount);
            if (onSuccess != null)
            {
                onSuccess(curSlot);
            }
        }

        public int GetFreeEnabledSlotsCout()
        {
            return CurrentProduceSlots.Count(slot => slot.ItemDataIsProducing == null && slot.IsUnlocked);
        }
        
        /// <summary>
        /// Ускорение производства продукта
        /// </summary>
        public void BoostProduction(Id<IProduceSlot> slotId, ECrystallColor crystalColor)
        {
            var produceSlot = GetProduceSlot(slotId);
            if (produceSlot == null)
            {
                return;
            }
            if (produceSlot.IsWaitingResponse)
            {
                Debug.LogWarning("Какой-то из запросов в этом слоте всё ещё выполняется, делать буст производства в таких условиях не безопасно; буст не произошел");
                return;
            }

            produceSlot.SetBoost(crystalColor);
            Dictionary<ECrystallColor, int> crystalDict = new Dictionary<ECrystallColor, int>();
            crystalDict.Add(crystalColor, 1);
            int count = jPlayerProfile.PlayerResources.GetCrystalCount(crystalColor);
            var crystallsData = jPlayerProfile.PlayerResources.GetCristallPackByType(crystalColor);
            crystallsData.count -= 1;
            Assert.Run(count >= 1, o => { throw new Exception("something is wrong 20160520113040"); });

            Debug.Log("Шахта: Попытка ускорения производства продукта");
            produceSlot.IsWaitingResponse = true;
            jServerCommunicator.BoostSlotWithCrystal(SectorId, GetMapIDString, slotId, crystalColor,
                (slots) =>
                {
                    produceSlot.IsWaitingResponse = false;

                    foreach (var slot in slots.slots)
                    {
                        var realSlot = GetProduceSlot(slot.SlotId);
                        realSlot.SetBoost(crystalColor);

                        Debug.Log("Шахта: время производства продукта в слоте успешно понижено с " + realSlot.CurrentProducingTime + " секунд, до " + slot.CurrentProducingTime + " секунд");
                        realSlot.CurrentProducingTime = slot.CurrentProducingTime;
                        if (realSlot.ItemDataIsProducing != null)
                        {
                            realSlot.ItemDataIsProducing.Amount = slot.ItemDataIsProducing.Amount;
                        }
                        realSlot.RefreshTimerTimeout();
                    }
                });
        }

        public void UnlockSlot(IProduceSlot produceSlot)
        {
            Debug.Log("Шахта: Попытка открытия слота");

            jServerCommunicator.UnlockFactorySlot(GetMapIDString, (slotsCount) =>
            {
            });

            AvailableSlotsCount += 1;
            Debug.Log("Шахта: открытие слота успешно!");

            produceSlot.IsUnlocked = true;
            AddMissingSlots();

            jPlayerProfile.PlayerResources.BuyHardCurrency(produceSlot.UnlockPremiumPrice);
            jSignalMineSlotUnlocked.Dispatch();
            jSignalOnActionWithCurrency.Dispatch(new HardInfo(CurrencyConsumeActions.SlotUnlock, new Price { HardPrice = produceSlot.UnlockPremiumPrice }, Name));
        }
        public override void MoveMapObjectVerificated(MoveMapObjectResponce result)
        {
            base.MoveMapObjectVerificated(result);
            IsEnabledEnergy = result.IsEnergyEnabled > 0;
        }

        public override bool IsFunctional()
        {
            return base.IsFunctional() && IsEnabledEnergy;
        }

        /// <summary>
        /// Скипает слот: сама отправляет на сервер и обрабатывает ответ
        /// </summary>
        /// <param name="slotId">ID слота, который хотим скипнуть. ID НЕ НАХОДИТСЯ В SLOT.ID ЭТО НОМЕР СЛОТА, ЧЕЙ РЕСУРС СКИПАЕМ</param>
        public void SkipSlot(Id<IProduceSlot> slotId, Action<IProduceSlot> callback)
        {
            IProduceSlot prodSlot = CurrentProduceSlots.Find((curSlot) => curSlot.SlotId == slotId);
            if (prodSlot == null || prodSlot.CurrentProducingTime <= 0)
            {
                return;
            }

            int skipPrice = jHardTutorial.IsTutorialCompleted == false ? 0 : jSkipIntervalsData.GetCurrencyForTime((int)prodSlot.CurrentProducingTime);
            if (jPlayerProfile.PlayerResources.HardCurrency < skipPrice)
            {
                return;
            }

            jServerCommunicator.SkipFactoryProduction(GameManager.CurrentUserCity.Id, GetMapIDString, () => slotId.Value.ToString(), (result) =>
            {
                prodSlot.RefreshTimerTimeout();
            });
            jPlayerProfile.PlayerResources.BuyHardCurrency(skipPrice);
            prodSlot.SkipTimer();
            if (callback != null)
            {
                callback(prodSlot);
            }
        }
    }
}
