/*
 * Models a production building whose numbered slots each turn input products from the player's
 * resources into an output product on a countdown timer. Slot state and the cached item being
 * started are shared between the local start, finish, skip, boost and ship paths and the server
 * callbacks they register. Each player action changes local resources and timers at once and sends
 * a request whose callback later writes server values (slot ids, remaining times, amounts) back
 * into the same slot objects. Slots are numbered from 1, and AddMissingSlots keeps one locked slot
 * after the last unlocked one while the maximum is not reached. Energy state gates whether the
 * building counts as functional.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Crystals.Impl;
using AllaVex.GameLogic.Production;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories
{
    public class FactoryObject : MapBuilding, IFactoryObject
    {
        #region private fields
        /// <summary>
        /// Backing value for IsEnabledEnergy, kept apart so the setter can raise a signal on every
        /// assignment.
        /// </summary>
        private bool _isEnabledEnergy;
        #endregion

        #region Cache

        /// <summary>
        /// Clone of the item taken in StartProduceGood; StartProduceGoodLocal and the server
        /// callback both read it, so it must be set before StartProduceGoodLocal runs.
        /// </summary>
        private IProducingItemData _cachedStartProducingItemData;

        #endregion

        #region public fields

        /// <summary>
        /// Production configuration read from JSON; AvaliableProducingGoods and SlotPremiumPrice
        /// are forwarded to this object rather than stored on the factory.
        /// </summary>
        [JsonProperty("rules")]
        public ProductionRules ProductionRules = new ProductionRules();
        #endregion

        #region Constructor

        public FactoryObject()
        {
            CurrentProduceSlots = new List<IProduceSlot>();
            // This assignment goes through the property, so it replaces the goods list held by
            // ProductionRules.
            AvaliableProducingGoods = new List<IProducingItemData>();
        }

        #endregion

        #region Props

        /// <summary>
        /// True when no slot holds an item, and also true for an empty slot list.
        /// </summary>
        public bool IsProductionEmpty
        {
            get
            {
                return CurrentProduceSlots.All(slot => slot.ItemDataIsProducing == null);
            }
        }

        /// <summary>
        /// True as soon as any single slot reports a finished item, even if others are still
        /// running.
        /// </summary>
        public bool HasProductsToCollect
        {
            get
            {
                return CurrentProduceSlots.Any(slot => slot.IsFinishedProduce);
            }
        }

        /// <summary>
        /// True when at least one slot has a positive remaining time; idle and finished slots with
        /// time 0 do not count.
        /// </summary>
        public bool IsProduced()
        {
            return CurrentProduceSlots.Where(x => x.CurrentProducingTime > 0).Count() > 0;
        }

        /// <summary>
        /// Returns the running slot that will finish first, or null when nothing runs; for
        /// remaining times 30, 0 and 12 it returns the slot with 12.
        /// </summary>
        public IProduceSlot GetCurrentSlot()
        {
            if (!IsProduced())
            {
                return null;
            }
            return CurrentProduceSlots.Where(x => x.CurrentProducingTime > 0).OrderBy(x => x.CurrentProducingTime).First();

        }

        public override bool IsNeedRoad => true;

        /// <summary>
        /// Fixed to Factory; the setter discards any assigned value so deserialization cannot
        /// change the type.
        /// </summary>
        public override MapObjectintTypes MapObjectType { get { return MapObjectintTypes.Factory; } set { } }
        public int SlotPremiumPrice => ProductionRules.SlotPremiumPrice;
        public IProduceSlot CurrentActiveSlot { get; set; }

        public List<IProducingItemData> AvaliableProducingGoods
        {
            get { return ProductionRules.AvaliableProducingGoods; }
            set { ProductionRules.AvaliableProducingGoods = value; }
        }

        [JsonProperty("slots_count")]
        public int MaximalSlotsCount { get; set; }
        [JsonProperty("slots_avaible")]
        public int AvailableSlotsCount { get; set; }
        [JsonProperty("free_slots")]
        public int FreeSlotsCout { get; set; }
        [JsonProperty("energy_use")]
        public int EnergyUsage { get; set; }

        /// <summary>
        /// Each assignment, including one made during JSON deserialization, dispatches the
        /// electricity signal when it is injected; a listener exception is logged and not rethrown,
        /// so the new value stays stored.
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
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message + "\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Slots restored from JSON may be incomplete; AddMissingSlots fills gaps later.
        /// </summary>
        [JsonProperty("produce_slot")]
        public List<IProduceSlot> CurrentProduceSlots { get; set; }

        [Inject]
        public IProductsData jProductsData { get; set; }
        [Inject]
        public SignalOnBuildingElectricityChanged jSignalOnBuildingElectricityChanged { get; set; }
        [Inject]
        public SignalFactoryProduceSlotStarted jSignalFactoryProduceSlotStarted { get; set; }
        [Inject]
        public SignalFactoryProduceSlotFinished SignalFactoryProduceSlotFinished { get; set; }
        [Inject]
        public OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }
        [Inject]
        public SignalPushProductionStarted jSignalPushProductionStarted { get; set; }
        [Inject]
        public SignalPushProductionFinished jSignalPushProductionFinished { get; set; }
        [Inject]
        public virtual FactoryShipSlotSignal FactoryShipSlotSignal { get; set; }
        [Inject] public virtual SignalFactorySlotUnlocked jSignalFactorySlotUnlocked { get; set; }
        [Inject] public virtual ProductReadySignal jProductReadySignal { get; set; }
        [Inject]
        public SignalOnStartProduceGoodOnFactory jSignalOnStartProduceGoodOnFactory { get; set; }
        [Inject]
        public SignalOnNanoGemsDropped jSignalOnNanoGemsDropped { get; set; }
        #endregion

        #region public methods

        public override void OnInitOnMap(IMapObject prototype)
        {
            base.OnInitOnMap(prototype);
            // Deserialized data may carry no slot list, and every later path iterates it, so an
            // empty list is put in its place.
            if (null == CurrentProduceSlots)
            {
                CurrentProduceSlots = new List<IProduceSlot>();
            }
        }

        public override void InitFromPrototype(IMapObject prototype)
        {
            base.InitFromPrototype(prototype);

            // Throws InvalidCastException when the prototype is not a FactoryObject; only
            // configuration values are copied, not slots or AvailableSlotsCount.
            var factoryObject = (FactoryObject)prototype;

            MaximalSlotsCount = factoryObject.MaximalSlotsCount;
            ProductionRules.SlotPremiumPrice = factoryObject.SlotPremiumPrice;
            AvaliableProducingGoods = factoryObject.AvaliableProducingGoods;
            FreeSlotsCout = factoryObject.FreeSlotsCout;
        }

        public override void InitializeBuildingTimers()
        {
            // Slots must exist before timers are resumed, otherwise gaps in the restored slot ids
            // would never get timers.
            AddMissingSlots();
            base.InitializeBuildingTimers();

            foreach (var slot in CurrentProduceSlots)
            {
                // A resumed slot gets the finish handler so OnFinishProduceGoodLocal runs when its
                // timer ends; the finish handler itself removes this subscription.
                if (slot.ResumeProduceGood())
                {
                    slot.OnFinishProduceGood.AddListener(OnFinishProduceGoodLocal);
                    jSignalPushProductionStarted.Dispatch(MapObjectType, slot.ItemDataIsProducing, slot.CurrentProducingTime);
                }
                // A slot already finished while the game was closed is completed right away
                // instead of waiting for a timer.
                if (slot.IsFinishedProduce)
                {
                    OnFinishProduceGoodLocal(slot, slot.ItemDataIsProducing);
                }
            }

            // Picks the first unlocked slot whose remaining time equals the smallest time over all
            // slots; with unlocked times 0 and 5 the slot with 0 is chosen.
            CurrentActiveSlot = CurrentProduceSlots.FirstOrDefault(s => s.IsUnlocked &&
                                                                   s.CurrentProducingTime <=
                                                                   CurrentProduceSlots.Min(slot => slot.CurrentProducingTime));
        }

        /// <summary>
        /// Creates unlocked slots for every id from 1 to AvailableSlotsCount that is absent, plus
        /// one locked slot right after them while below MaximalSlotsCount. Example:
        /// AvailableSlotsCount 2, MaximalSlotsCount 4 and only slot 1 present gives new slot 2
        /// unlocked and slot 3 locked.
        /// </summary>
        private void AddMissingSlots()
        {
            var newSlots = new List<IProduceSlot>();
            // Filled lazily by CreateSlot on first use and then reused, so the existing ids are
            // collected only once per call.
            List<Id<IProduceSlot>> currentSlotIds = null;
            for (var i = 1; i <= AvailableSlotsCount; i++)
            {
                var newSlot = CreateSlot(ref currentSlotIds, i);
                if (null != newSlot)
                {
                    newSlots.Add(newSlot);
                }
            }
            if (AvailableSlotsCount < MaximalSlotsCount)
            {
                // This extra slot is the one the player can buy next; its unlock price comes from
                // ProductionRules.
                var newSlot = CreateSlot(ref currentSlotIds, AvailableSlotsCount + 1, false);
                if (null != newSlot)
                {
                    newSlot.UnlockPremiumPrice = SlotPremiumPrice;
                    newSlot.IsUnlocked = false;
                    newSlots.Add(newSlot);
                }
            }
            if (newSlots.Count > 0)
            {
                CurrentProduceSlots.AddRange(newSlots);
            }
        }

        /// <summary>
        /// Returns null when a slot with this id already exists, which makes AddMissingSlots safe
        /// to call repeatedly without duplicating slots.
        /// </summary>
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
            var slot = Binder.GetInstance<IProduceSlot>();
            slot.SlotId = id;
            slot.IsUnlocked = isUnlocked;
            return slot;
        }
        #endregion

        #region override Clone
        protected override void CopyMembersTo(IMapObject result)
        {
            base.CopyMembersTo(result);
            var factory = (FactoryObject)result;

            // The clone refers to the same rules object and goods list as the source.
            factory.ProductionRules = ProductionRules;
            factory.MaximalSlotsCount = MaximalSlotsCount;
            factory.AvailableSlotsCount = AvailableSlotsCount;
            // A new list that holds the same slot objects, so adding or removing slots on the
            // clone leaves the source list unchanged.
            factory.CurrentProduceSlots = new List<IProduceSlot>(CurrentProduceSlots);
            factory.AvaliableProducingGoods = AvaliableProducingGoods;
            factory.EnergyUsage = EnergyUsage;
            factory.FreeSlotsCout = FreeSlotsCout;
        }

        public override object Clone()
        {
            // CopyMembersTo casts the result to FactoryObject, so the binding for IFactoryObject
            // must produce a FactoryObject or a subclass.
            var factoryData = Binder.GetInstance<IFactoryObject>();
            CopyMembersTo(factoryData);
            return factoryData;
        }

        #endregion

        #region Logic

        [Inject]
        public ICityPopulation jCityPopulation { get; set; }

        /// <summary>
        /// Returns without any change when the slot is missing, has a request in flight, the player
        /// lacks inputs or no unlocked idle slot remains; otherwise it removes inputs and starts
        /// the timer locally without waiting for the server.
        /// </summary>
        public virtual void StartProduceGood(IProducingItemData producingItemData, Id<IProduceSlot> slotId, Action onSuccess = null, Action onFailure = null)
        {
            var slot = GetProduceSlot(slotId);
            if (slot == null)
            {
                Debug.Log("Не найден слот с ID " + slotId + " производство продукта не запущено");
                return;
            }
            if (slot.IsWaitingResponse)
            {
                Debug.LogWarning("Какой-то из запросов всё ещё выполняется, делать запуск производства в таких условиях не безопасно; Производство продукта не начато");
                return;
            }

            // Counted before any change so the check below sees the state prior to this start.
            var freeSlotsCount = GetFreeEnabledSlotsCout();
            Debug.Log("Завод: попытка запуска производства продукции");
            if (jPlayerProfile.PlayerResources.CheckProductsEnought(producingItemData.IncomingProducts) == false)
            {
                var products = string.Empty;

                foreach (var product in producingItemData.IncomingProducts)
                {
                    var id = product.Key;
                    products += id.Value + " : " + product.Value + " шт.;\n";
                }
                Debug.Log("Для производства продукта не хватает некоторых продуктов. Необходимые продукты: \n" + products + " производство продукта не запущено");
                return;
            }

            if (freeSlotsCount <= 0)
            {
                Debug.Log("Нет свободных слотов для производства продуктов... Производство продукта не запущено");
                return;
            }

            // The clone keeps later edits to the caller's item out of the running production.
            _cachedStartProducingItemData = producingItemData.Clone() as IProducingItemData;

            Debug.Log("Factory: Start producing on server");

            // Production time is rounded up to whole seconds; 10.2 becomes 11.
            var productionTimer = Mathf.CeilToInt(_cachedStartProducingItemData.ProducingTime);
            var maxSlotsTimerTimeout = 0f;

            // Finds the longest remaining time among busy slots, because a new job queues after
            // work already running. With 11 seconds of production and busy slots at 30 and 5, the
            // slot gets 41 seconds.
            for (int i = 0; i < CurrentProduceSlots.Count; i++)
            {
                if (CurrentProduceSlots[i].ItemDataIsProducing != null &&
                    CurrentProduceSlots[i].CurrentProducingTime > maxSlotsTimerTimeout)
                {
                    maxSlotsTimerTimeout = CurrentProduceSlots[i].CurrentProducingTime;
                }
            }

            // The reply supplies the server id of this run and the authoritative remaining time,
            // which overwrite the local values once they arrive.
            jServerCommunicator.StartProduceGood(GetMapIDString, slot.SlotId, _cachedStartProducingItemData.OutcomingProducts,
                (id, t) =>
            {
                slot.Id = id;
                slot.CurrentProducingTime = t;
                slot.RefreshTimerTimeout();
                jSignalPushProductionStarted.Dispatch(MapObjectType, _cachedStartProducingItemData, slot.CurrentProducingTime);
            });

            jPlayerProfile.PlayerResources.RemoveProducts(_cachedStartProducingItemData.IncomingProducts);
            StartProduceGoodLocal(productionTimer + maxSlotsTimerTimeout, slot, productionTimer);
            // A new run starts without any crystal boost from a previous run.
            slot.SetBoost(ECrystallColor.NONE);
            jSignalOnStartProduceGoodOnFactory.Dispatch(new ProdactionStartInfo(ObjectTypeID.Value, Name, _cachedStartProducingItemData));
        }

        /// <summary>
        /// Finishes a running slot at once for hard currency; slots without a server id (Id 0),
        /// idle slots and slots with a request in flight are ignored.
        /// </summary>
        public void SkipSlot(Id<IProduceSlot> slotId, Action<IProduceSlot> callback)
        {
            var slot = CurrentProduceSlots.Find(curr => curr.SlotId == slotId);
            if (slot == null || slot.CurrentProducingTime <= 0 || slot.Id == 0)
            {
                return;
            }
            if (slot.IsWaitingResponse)
            {
                Debug.LogWarning("Какой-то из запросов в этом слоте всё ещё выполняется, делать скип производства в таких условиях не безопасно; Скип не произошел");
                return;
            }
            jServerCommunicator.SkipFactoryProduction(GameManager.CurrentUserCity.Id,
                GetMapIDString,
                () => slot.SlotId.Value.ToString(),
                (result) =>
                {
                    slot.RefreshTimerTimeout();
                });
            // Price is derived from the remaining seconds and is zero while the tutorial is
            // unfinished.
            var skipPrice = jHardTutorial.IsTutorialCompleted ? jSkipIntervalsData.GetCurrencyForTime((int)slot.CurrentProducingTime) : 0;
            jPlayerProfile.PlayerResources.BuyHardCurrency(skipPrice);

            // Other running slots are queued behind this one, so each loses the skipped slot's
            // remaining time; a slot at 50 seconds behind a skipped slot at 20 drops to 30. Slots
            // boosted with the blue crystal are left as they are. This runs before SkipTimer,
            // while the skipped slot's time is still available.
            for (int i = 0; i < CurrentProduceSlots.Count; i++)
            {
                if (CurrentProduceSlots[i].SlotId != slot.SlotId &&
                    CurrentProduceSlots[i].ItemDataIsProducing != null &&
                    !CurrentProduceSlots[i].IsFinishedProduce &&
                    CurrentProduceSlots[i].BoostColor != ECrystallColor.CRYSTAL_BLUE)
                {
                    CurrentProduceSlots[i].CurrentProducingTime -= slot.CurrentProducingTime;
                    CurrentProduceSlots[i].RefreshTimerTimeout();
                }
            }

            slot.SkipTimer();
            if (callback != null)
            {
                callback(slot);
            }
        }

        /// <summary>
        /// Counts unlocked slots with no item; slots holding a finished but unshipped item are not
        /// free.
        /// </summary>
        public int GetFreeEnabledSlotsCout()
        {
            // бесплатные и оплаченные слоты считаем вместе
            var freeSlotsCount = CurrentProduceSlots.Count(slot => slot.ItemDataIsProducing == null && slot.IsUnlocked);
            return freeSlotsCount;
        }

        /// <summary>
        /// timeToProduce is the total wait including queued slots; oneProductTime is this item's
        /// own duration.
        /// </summary>
        protected virtual void StartProduceGoodLocal(float timeToProduce, IProduceSlot produceSlot, int oneProductTime)
        {
            Debug.Log("Factory: start production on server done. Start production on client");

            if (produceSlot != null && _cachedStartProducingItemData != null)
            {
                // The finish handler unsubscribes itself when it runs, so each start adds one
                // subscription for one finish.
                produceSlot.OnFinishProduceGood.AddListener(OnFinishProduceGoodLocal);
                produceSlot.OnStartProduceGood.AddListener(OnStartProduceGoodLocal);
                produceSlot.StartProduceGood(_cachedStartProducingItemData, timeToProduce, oneProductTime);
                // The first tick is issued right away instead of waiting for the next timer
                // update.
                produceSlot.MakeFirstFakeTick();
            }
        }
        protected virtual void OnStartProduceGoodLocal()
        {
            jSignalFactoryProduceSlotStarted.Dispatch(MapID);
        }
        /// <summary>
        /// Reports completion to the server, notifies listeners, then empties the slot; ClearSlot
        /// comes after the log because the log still reads the producing item.
        /// </summary>
        protected virtual void OnFinishProduceGoodLocal(IProduceSlot sender, IProducingItemData producingItemData)
        {
            jServerCommunicator.VerifyProduceGood(() => sender.Id.ToString(), (packet) =>
            {
                sender.CurrentProducingTime = 0;
                sender.RefreshTimerTimeout();
            });

            sender.OnFinishProduceGood.RemoveListener(OnFinishProduceGoodLocal);

            jProductReadySignal.Dispatch(sender, MapID);

            Debug.Log("Produce product " + sender.ItemDataIsProducing.OutcomingProducts.Value + " complete.");
            sender.ClearSlot();
            // Uses the item passed by the slot, since the slot has just been cleared.
            jSignalPushProductionFinished.Dispatch(MapObjectType, producingItemData);
            SignalFactoryProduceSlotFinished.Dispatch(MapID);
        }

        /// <summary>
        /// At level 0 only missing slots are created. On a higher level the free slot bonus is
        /// added to AvailableSlotsCount, clamped to 0..MaximalSlotsCount; with 2 available, 1 bonus
        /// and a maximum of 3 the count becomes 3.
        /// </summary>
        protected override void FinishBuilding()
        {
            base.FinishBuilding();
            if (Level != 0)
            {
                AvailableSlotsCount = Mathf.Clamp(AvailableSlotsCount + FreeSlotsCout, 0, MaximalSlotsCount);

                // When the last slot is already unlocked there is no locked slot to open, so a new
                // unlocked slot with the new count as its id is appended.
                if (CurrentProduceSlots[CurrentProduceSlots.Count - 1].IsUnlocked)
                {
                    var newSlot = Binder.GetInstance<IProduceSlot>();
                    newSlot.SlotId = AvailableSlotsCount;
                    newSlot.IsUnlocked = true;
                    CurrentProduceSlots.Add(newSlot);
                }
                else
                {
                    // Otherwise the first locked slot is opened and AddMissingSlots adds the next
                    // locked one if room remains.
                    var slotToUnlock = CurrentProduceSlots.FirstOrDefault(s => s.IsUnlocked == false);
                    if (slotToUnlock == null)
                    {
                        return;
                    }
                    slotToUnlock.IsUnlocked = true;
                    AddMissingSlots();
                }
            }
            else
            {
                AddMissingSlots();
            }
        }

        /// <summary>
        /// The server's energy state and slot count replace the local ones; slots whose id exceeds
        /// the server count are dropped and the locked slot is rebuilt. With a count of 2 and slots
        /// 1, 2, 3, slot 3 is removed and then recreated as locked when below the maximum.
        /// </summary>
        protected override void BuildFinishVerificated(BuildingBuildResponce result)
        {
            var ResultFactory = result.Building as IFactoryObject;
            if (ResultFactory != null)
            {
                IsEnabledEnergy = ResultFactory.IsEnabledEnergy;
                AvailableSlotsCount = ResultFactory.AvailableSlotsCount;

                if (CurrentProduceSlots.Count > AvailableSlotsCount)
                {
                    var slotsList = new List<IProduceSlot>(AvailableSlotsCount);
                    for (int i = 0; i < CurrentProduceSlots.Count; i++)
                    {
                        var slot = CurrentProduceSlots[i];
                        if (slot.SlotId.Value <= AvailableSlotsCount)
                        {
                            slotsList.Add(slot);
                        }
                        else if (slot.SlotId == AvailableSlotsCount && slot.IsUnlocked)
                        {
                            slot.IsUnlocked = false;
                        }
                    }
                    CurrentProduceSlots = slotsList;
                    AddMissingSlots();
                }
            }
            base.BuildFinishVerificated(result);
        }

        /// <summary>
        /// Looks the slot up by its server run id, not by its SlotId. Products and experience are
        /// granted locally at once; the server callback later dispatches any nano gems above zero
        /// and resets the run id to 0.
        /// </summary>
        public virtual void ShipProduct(int slotId, Action<IProduceSlot> onSuccess)
        {
            var slot = CurrentProduceSlots.Find(curr => curr.Id == slotId);
            jServerCommunicator.ShipProductFromFactory(() => slot.Id.ToString(),
              nanoGems =>
              {
                  if (nanoGems > 0)
                      jSignalOnNanoGemsDropped.Dispatch(nanoGems);

                  slot.Id = 0;
              });

            jPlayerProfile.PlayerResources.AddProduct(slot.ItemDataIsProducing.OutcomingProducts, slot.ItemDataIsProducing.Amount);
            jPlayerProfile.CurrentLevelData.AddExperience(jProductsData.GetProduct(slot.ItemDataIsProducing.OutcomingProducts).ExperienceUp * slot.ItemDataIsProducing.Amount, true);
            // Product id and amount are read before the item is cleared, because the collect
            // signal needs them.
            var productId = slot.ItemDataIsProducing.OutcomingProducts;
            var productionCount = slot.ItemDataIsProducing.Amount;

            slot.ItemDataIsProducing = null;
            slot.SetBoost(ECrystallColor.NONE);

            jOnProductProduceAndCollectSignal.Dispatch(this, productId, productionCount);
            if (onSuccess != null)
            {
                onSuccess(slot);
            }
        }

        protected virtual IProduceSlot GetProduceSlot(Id<IProduceSlot> slotId)
        {
            foreach (var productSlot in CurrentProduceSlots)
            {
                if (productSlot.SlotId == slotId)
                {
                    return productSlot;
                }
            }
            return null;
        }

        /// <summary>
        /// Spends one crystal of the given colour. A blue crystal boosts every slot holding an
        /// item; other colours boost only the chosen slot. The server reply holds the new times and
        /// amounts for the affected slots.
        /// </summary>
        public void BoostProduction(Id<IProduceSlot> slotId, ECrystallColor crystalId)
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

            var crystalPackData = jPlayerProfile.PlayerResources.GetCristallPackByType(crystalId);

            crystalPackData.count -= 1;
            if (crystalId == ECrystallColor.CRYSTAL_BLUE)
            {
                CurrentProduceSlots.Where(x => x.ItemDataIsProducing != null).
                                    ToList().
                                    ForEach(x => x.SetBoost(ECrystallColor.CRYSTAL_BLUE));
            }
            else
            {
                produceSlot.SetBoost(crystalId);
            }

            Debug.Log("Завод: Попытка ускорения производства продукта");
            // Set until the reply arrives so StartProduceGood, SkipSlot and a second boost on this
            // slot return early in the meantime.
            produceSlot.IsWaitingResponse = true;
            jServerCommunicator.BoostSlotWithCrystal(SectorId, GetMapIDString, slotId, crystalId, (slots) =>
            {
                produceSlot.IsWaitingResponse = false;
                foreach (var updateSlot in slots.slots)
                {
                    var slotPrev = GetProduceSlot(updateSlot.SlotId);
                    Debug.Log("Завод: время производства продукта в слоте успешно понижено с " +
                              slotPrev.CurrentProducingTime + " секунд, до " + updateSlot.CurrentProducingTime + " секунд");
                    // Server times replace the local ones, and RefreshTimerTimeout then applies
                    // them to the running timers.
                    slotPrev.CurrentProducingTime = updateSlot.CurrentProducingTime;
                    if (slotPrev.ItemDataIsProducing != null)
                    {
                        slotPrev.ItemDataIsProducing.Amount = updateSlot.ItemDataIsProducing.Amount;
                    }

                    slotPrev.RefreshTimerTimeout();
                }
            });
        }

        /// <summary>
        /// Unlocks the given slot locally, charges hard currency and adds the next locked slot when
        /// the maximum is not reached.
        /// </summary>
        public void UnlockSlot(IProduceSlot produceSlot)
        {
            Debug.Log("Завод: Попытка открытия слота");
            // Price is taken before the count grows; with a premium of 10 and 2 available slots
            // the player pays 20.
            var price = GetSlotPrice();

            jServerCommunicator.UnlockFactorySlot(GetMapIDString, (slotsCount) =>
            {

            });

            AvailableSlotsCount++;
            Debug.Log("Завод: открытия слота успешно!");

            produceSlot.IsUnlocked = true;
            AddMissingSlots();

            jPlayerProfile.PlayerResources.BuyHardCurrency(price);
            jSignalFactorySlotUnlocked.Dispatch();
            jSignalOnActionWithCurrency.Dispatch(new HardInfo(CurrencyConsumeActions.SlotUnlock, new Price() { HardPrice = price }, Name));
        }

        public int GetSlotPrice()
        {
            // Price grows linearly with slots already open: 10, 20, 30 for a premium of 10 at
            // counts 1, 2, 3.
            return SlotPremiumPrice * AvailableSlotsCount;
        }

        public override bool IsFunctional()
        {
            // A factory without energy is not functional even when the base building is.
            return base.IsFunctional() && IsEnabledEnergy;
        }

        public override void MoveMapObjectVerificated(MoveMapObjectResponce result)
        {
            // The server sends energy as a number; any value above zero means enabled, and the
            // setter raises the electricity signal.
            IsEnabledEnergy = result.IsEnergyEnabled > 0;
            base.MoveMapObjectVerificated(result);
        }
        #endregion
    }
}
