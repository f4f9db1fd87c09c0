using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using UnityEngine.Assertions;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.Events;
using strange.extensions.signal.impl;
using strange.framework.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Utilities;
using Assets.Scripts.Engine.UI.Extensions;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Approximation = UnityEngine.Mathf;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    [Serializable]
    public class MapBuilding : MMapObject, IMapBuilding
    {
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IBuildingsUnlockData jBuildingsUnlockData { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject jContextView { get; set; }

        [Inject]
        public SignalOnActionWithCurrency jSignalOnActionWithCurrency { get; set; }

        [Inject]
        public SignalOnBuildStared jSignalOnBuildStared { get; set; }

        [Inject]
        public SignalOnMovedMapObjectOnServer jSignalOnMovedMapObject { get; set; }

        [Inject]
        public ISkipIntervalsData jSkipIntervalsData { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public SignalOnMapBuildingsUpgradeStarted jSignalOnMapBuildingsUpgradeStarted { get; set; }

        [Inject] public SignalOnSkipBuilding jSignalOnSkipBuilding { get; set; }

        [Inject]
        public SignalOnMapBuildingUpgradeVerificated jSignalOnMapBuildingUpgradeVerificated { get; set; }


        public override bool IsNeedRoad => false;

        public override bool IsSkipped { get; set; }

        public virtual bool IsUpgradable => jMapObjectsGenerator.IsCanUpgrade(this);

        public virtual bool CanBeUpgraded
        {
            get
            {
                var nextLevelModel = NextLevelBuilding;
                if (nextLevelModel != null)
                {
                    var unlockInfo = jBuildingsUnlockData.GetUnlockData(nextLevelModel.ObjectTypeID, nextLevelModel.Level);
                    if (unlockInfo != null)
                    {
                        var userLevelCondition =
                            unlockInfo.UnlockConditions.Find(
                                    condition => condition is IUserLevelAchivedCondition) as
                                IUserLevelAchivedCondition;
                        if (userLevelCondition != null)
                        {
                            return userLevelCondition.UserLevelToAchive <= jPlayerProfile.CurrentLevelData.CurrentLevel;
                        }
                    }

                    return true;
                }

                return false;
            }
        }

        public IMapBuilding NextLevelBuilding
        {
            get
            {
                if (IsUpgradable)
                    return (IMapBuilding) jMapObjectsGenerator.GetMapObjectModel(ObjectTypeID, Level + 1);
                else return null;
            }
        }
        [JsonProperty("cost")]
        public Price Price { get; set; }

        [JsonProperty("lock")]
        public bool IsLocked { get; set; }

        [JsonProperty("products_for_upgrade")]
        public List<IProductForUpgrade> ProductsForUpgrade { get; set; }

        [JsonProperty("unlock_products")]
        public IProductsToUnlock ProductsToUnlock { get; set; }

        [JsonProperty("price_for_refresh")]
        public int PriceForRefresh { get; set; }

        [JsonProperty("user_exp_for_up")]
        public int UserExpForConstract { get; set; }

        [JsonProperty("energy_cover")]
        public List<Id<IMapObject>> EnergyCoverBuildings { get; set; }

        public int BuildingUnlockLevel
        {
            get
            {
                int buildingLockedLevel;
                if (!jBuildingsUnlockData.UnlockLevels.TryGetValue(ObjectTypeID, out buildingLockedLevel))
                {
                    return 0;
                }

                return buildingLockedLevel;
            }
        }

        public int CurrentSkipPrice
        {
            get
            {
                if (!jHardTutorial.IsTutorialCompleted)
                    return 0;

                if (currentBuildTime <= 0)
                    return 0;

                return jSkipIntervalsData.GetCurrencyForTime(currentBuildTime);
            }
        }

        public Signal<IMapBuilding> EventOnProductsForUpgradeChanged => _eventOnProductsForUpgradeChanged;

        protected readonly Signal<IMapBuilding> _eventOnProductsForUpgradeChanged = new Signal<IMapBuilding>();

        protected MonoBehaviour CorutineStarter => _corutineStarter ?? (_corutineStarter = jContextView.GetComponent<MonoBehaviour>());

        MonoBehaviour _corutineStarter;

        public override void InitFromPrototype(IMapObject prototype)
        {
            base.InitFromPrototype(prototype);
            IMapBuilding map = prototype as IMapBuilding;
            if (map != null)
            {
                Price = map.Price;
                UserExpForConstract = map.UserExpForConstract;
            }
        }


        public override object Clone()
        {
            IMapBuilding newObj = Binder.GetInstance<IMapBuilding>();
            CopyMembersTo(newObj);
            return newObj;
        }

        protected override void CopyMembersTo(IMapObject result)
        {
            base.CopyMembersTo(result);
            var mB = (MapBuilding) result;
            mB.Price = Price;
            mB.UserExpForConstract = UserExpForConstract;
        }

		public override void MoveMapObjectVerificated(MoveMapObjectResponce result)
		{
			Debug.Log($"MapBuilding {ObjectTypeID} was moved", true);
            SyncServerModel(result.MapObject as IMapBuilding);

            jSignalOnMovedMapObject.Dispatch(this);
        }

        public override void MountObject(Vector2F toVector2F)
        {
            IsVerificated = false;
            jServerCommunicator.BuildMapObject(SectorId, ObjectTypeID, toVector2F,
                        (buildingId) =>
                        {
                            CommitBuilding(buildingId);
                        });

            if (Price != null)
                jPlayerProfile.PlayerResources.BuyItem(Price);

            base.MountObject(toVector2F);
            jSignalOnBuildStared.Dispatch(this);
        }

        public override void UpgradeObject(bool withProducts = false)
        {
            var nextLevelBuilding = NextLevelBuilding;
            if (nextLevelBuilding == null)
                return;
            Level += 1;

            if (!withProducts)
            {
                jServerCommunicator.UpgradeMapObject(GetMapIDString, OnUpgradeMapObjectSuccess);

				if (nextLevelBuilding.Price != null)
				{
					jPlayerProfile.PlayerResources.BuyItem(nextLevelBuilding.Price);
				}
			}

			Debug.Log("upgradinging started", true);
			jSignalOnMapBuildingsUpgradeStarted.Dispatch(nextLevelBuilding);	
            base.UpgradeObject(withProducts);
		}
		
        void OnUpgradeMapObjectSuccess()
        {
            jSignalOnMapBuildingUpgradeVerificated.Dispatch(this);
        }

        protected override void FinishBuildingLocal()
        {
            IsVerificated = false;
            jServerCommunicator.VerifyBuildingFinished(GetMapIDString, BuildFinishVerificated);
            base.FinishBuildingLocal();
            jPlayerProfile.CurrentLevelData.AddExperience(UserExpForConstract, true);
        }

        protected override void BuildFinishVerificated(BuildingBuildResponce result)
        {
            SyncServerModel(result.Building as IMapBuilding);
            base.BuildFinishVerificated(result);
        }

        public void SkipBuilding()
        {
            jServerCommunicator.BuildingSkip(GetMapIDString, () => { });
            jPlayerProfile.PlayerResources.BuyHardCurrency(CurrentSkipPrice);
            var skipPrice = CurrentSkipPrice;
            jSignalOnActionWithCurrency.Dispatch(new HardInfo(CurrencyConsumeActions.SkipBuilding, new Price() {HardPrice = skipPrice}, Name));

            IsSkipped = true;
            if (BuildTimer != null)
                BuildTimer.CancelTimeout();
            BuildTimer = null;
            if (currentBuildTime > 0)
                FinishBuildingLocal();

            jSignalOnSkipBuilding.Dispatch(new Assets.Scripts.Engine.Analytics.Model.SkipBuildingInfo(Name, ObjectTypeID.Value, Level, skipPrice));
        }

        public virtual bool IsFunctional()
        {
            return (!IsNeedRoad || IsNeedRoad && IsConnectedToGeneralRoad) && IsConstructed;
        }

        public bool IsObjectInLockedSubSector()
        {
            var map = jGameManager.GetMap(SectorId);
            if (map != null)
            {
                for (int i = 0; i < map.SubSectors.LockedSectors.Count; i++)
                {
                    LockedSector lockedSector = map.SubSectors.LockedSectors[i];
                    if (lockedSector.SubSector.IsObjectInArea(this))
                        return true;
                }
            }
            return false;
        }

        public AttentionData GetTroubles()
        {
            AttentionData data = new AttentionData();

            if (IsObjectInLockedSubSector()) { }
            else if (IsLocked)
            {
                if (jPlayerProfile.CurrentLevelData.CurrentLevel >= BuildingUnlockLevel)
                {
                    FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.BuildingLocked);
                }
            }
            else if (IsVerificated && !IsUpgradingNow)
            {
                if (IsNeedRoad && !IsConnectedToGeneralRoad)
                {
                    FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.Road);
                }
                IBuildingWithElectricity electrObject = this as IBuildingWithElectricity;
                if (electrObject != null)
                {
                    if (electrObject.IsEnabledEnergy == false)
                    {
                        FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.Electricity);
                    }
                }
                AddTroubles(data);
            }

            return data;
        }

        protected virtual void AddTroubles(AttentionData data)
        {
            if (CanBeUpgraded && jPlayerProfile.PlayerResources.IsEnoughtForBuy(NextLevelBuilding.Price))
            {
                FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.ReadyForUpgrade);
            }
        }

        public void RefreshProductsForUpgrade()
        {
            jServerCommunicator.RefreshUpgradeProducts(GetMapIDString, (List<IProductForUpgrade> productsForUpgrade) =>
            {
                jPlayerProfile.PlayerResources.BuyHardCurrency(PriceForRefresh);

                ProductsForUpgrade = productsForUpgrade;
                EventOnProductsForUpgradeChanged.Dispatch(this);
            });
        }

        private void SyncServerModel(IMapBuilding model)
        {
            if (model == null)
                return;

            ProductsForUpgrade = model.ProductsForUpgrade;
            PriceForRefresh = model.PriceForRefresh;
            IsConnectedToGeneralRoad = model.IsConnectedToGeneralRoad;

            RemoveHappinessBuildings(EnergyCoverBuildings, model.EnergyCoverBuildings);
            AddHappinessBuildings(EnergyCoverBuildings, model.EnergyCoverBuildings);

            EnergyCoverBuildings = model.EnergyCoverBuildings;
        }

        private void RemoveHappinessBuildings(List<Id<IMapObject>> oldBuildings, List<Id<IMapObject>> newBuildings)
        {
            if (oldBuildings == null)
                return;

            var map = jGameManager.GetMap(SectorId);
            for (int i = 0; i < oldBuildings.Count; i++)
            {
                var oldBuilding = oldBuildings[i];
                if (newBuildings == null || !newBuildings.Contains(oldBuilding))
                {
                    IPowerPlantMapObject electro = (IPowerPlantMapObject) map.GetMapObjectById(oldBuilding);
                    electro.RemoveCoveredBuilding(this);
                }
            }
        }

        private void AddHappinessBuildings(List<Id<IMapObject>> oldBuildings, List<Id<IMapObject>> newBuildings)
        {
            if (newBuildings == null)
                return;

            var map = jGameManager.GetMap(SectorId);
            for (int i = 0; i < newBuildings.Count; i++)
            {
                var newBuilding = newBuildings[i];
                if (oldBuildings == null || !oldBuildings.Contains(newBuilding))
                {
                    IPowerPlantMapObject electro = (IPowerPlantMapObject)map.GetMapObjectById(newBuilding);
                    electro.AddCoveredBuilding(this);
                }
            }
        }
    }
}
