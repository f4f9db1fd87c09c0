/*
 * Declares the client's asynchronous gateway to the game server. Every operation returns void and
 * reports its outcome through delegates, so callers continue their work inside callbacks rather
 * than after the call returns. Collaborators such as the request sender, string serializer,
 * injection binder, debug output and build settings are exposed as settable properties, and most
 * carry the StrangeIoC Inject attribute. Most Load methods take a typed data object and hand a
 * value of that same type back. Many map-object operations take the object id as a Func<string>,
 * so the string is produced only when the implementation invokes the delegate.
 */
namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    #region Usings

    using System;
	using System.Collections.Generic;

    using Assets.LanraRa.ServerCommunication.Models;
    using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
	using Assets.LanraRa.Utilities;
	using Assets.LanraRa.Utilities.Serializers;
	using Assets.Scripts.Engine.UI.Views.Trade.Items;
	using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
	using Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api;
	using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
	using Assets.Scripts.GameLogic.DailyBonus.Api;

	using AllaVex.Engine.Utilities.AssetBundles.api;
    using AllaVex.Engine.Utilities.AssetBundles.impl;
    using AllaVex.GameLogic.Achievements;
    using AllaVex.GameLogic.Achievements.api;
    using AllaVex.GameLogic.Achievements.impl;
    using AllaVex.GameLogic.Crystals.Api;
    using AllaVex.GameLogic.Crystals.Impl;
    using AllaVex.GameLogic.GameManager.Models.api;
    using AllaVex.GameLogic.InGameNotifications;
	using AllaVex.GameLogic.Quests;
	using AllaVex.GameLogic.SocialCommunicator.api;
    using AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
	using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
	using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
	using AllaVex.Engine.Utilities.AssetBundles.impl;
	using AllaVex.GameLogic.Auction;
	using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
	using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl;
	using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
	using AllaVex.GameLogic.BuildingSystem.MapObjects;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl;
	using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
	using AllaVex.GameLogic.CityOrderDesk;
	using AllaVex.GameLogic.City.Models.Api;
	using AllaVex.GameLogic.OrderDesk;
	using AllaVex.GameLogic.PlayerProfile.Models.Api;
	using AllaVex.GameLogic.SoftCurrencyStore;
	using AllaVex.GameLogic.Casino.Model;
	using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
	using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;

	using Newtonsoft.Json;


    using strange.extensions.injector.api;

    using UnityEngine;

    #endregion

    /// <summary>
    /// Every callback parameter declared with a null default may be omitted by callers, so
    /// implementations must cope with a null delegate there. Only CheckEntertainmentStatus and
    /// PurchaseBillingItem take a separate failure delegate; every other member declares at most
    /// one result delegate.
    /// </summary>
    public interface IServerCommunicator
    {
        #region Public Properties

        /// <summary>
        /// Has a public setter, so any holder of the interface can replace this value directly.
        /// </summary>
        string AccessToken { get; set; }

        /// <summary>
        /// Unlike AccessToken, this flag has no setter here, so callers can read authorization
        /// state but cannot change it through the interface.
        /// </summary>
        bool IsAuthorized { get; }

        /// <summary>
        /// Not marked with Inject, unlike the properties below, so this reference is assigned
        /// through its setter rather than declared for the injector.
        /// </summary>
        IGameManager jGameManager { get; set; }

        /// <summary>
        /// Marked with the StrangeIoC Inject attribute; like the other injected members, it also
        /// has a public setter and can be assigned directly.
        /// </summary>
        [Inject]
        IBuildSettings BuildSettings { get; set; }

        [Inject]
        IStringSerializer jStringSerializer { get; set; }

        [Inject]
        IServerRequest jServerRequest { get; set; }

        [Inject]
        IInjectionBinder jInjectionBinder { get; set; }

        [Inject]
        IDebug jDebug { get; set; }

        /// <summary>
        /// Typed as a concrete signal class rather than an interface, unlike the other injected
        /// members.
        /// </summary>
        [Inject]
        SignalOnUserAchievementsDataLoaded SignalOnUserAchievementsDataLoaded { get; set; }

        #endregion

        #region Public Methods and Operators

        void SkipRestaurantCooldown(Action callback);
        void AddEnergyByVideo(Action videoWatched);
        void LoadRestaurantConfig(Action<RestaurantConfig> callback);
        /// <summary>
        /// The level number is passed to the get, start and finish calls alike; only the finish
        /// call also sends the ingredient list, and it reports a single bool.
        /// </summary>
        void GetRestaurantGame(int level, Action<RestaurantGame> callback);
        void StartRestaurantGame(int level, Action callback);
        void FinishRestaurantGame(int level, List<IngredientData> ingredientDatas, Action<bool> callback);
        /// <summary>
        /// Opening and closing take no callbacks, so this interface gives callers no signal when
        /// the connection changes state.
        /// </summary>
        void OpenSocketConnection();
        void CloseSocketConnection();
        /// <summary>
        /// The callback is optional and receives a string result.
        /// </summary>
        void Authorize(Action<string> callback = null);
        /// <summary>
        /// The client sends the UrlEtags it already holds and receives a UrlEtags value back; both
        /// types are nested in CommandLoadGameBalance, which ties this contract to that command.
        /// </summary>
        void LoadGameBalanceHashes(CommandLoadGameBalance.UrlEtags clientEtags, Action<CommandLoadGameBalance.UrlEtags> callback = null);
        /// <summary>
        /// The social network type is a plain string here and in the next call, while SendGift and
        /// AskForHelp take the SocialNetworkName enum, so callers switch between the two
        /// representations.
        /// </summary>
        void BindSocialNetwork(string socialNetwrokType, string socialId, CommandOnAutorizeInSocialNetwork.SelectWorld world, Action<ShortCityData> callback = null);
        void BindDeviceIdToSocialNetwork(string socialNetwrokType, string socialId, Action callbackAction = null);
        /// <summary>
        /// The profile passed in and the value given to the callback share the IPlayerProfile type;
        /// the other Load methods that take a data object follow the same in-type, out-type shape.
        /// </summary>
        void LoadUserProfile(IPlayerProfile profile, Action<IPlayerProfile> callback = null);
        void LoadUserLevels(IUserLevelsData userLevelsData, Action<IUserLevelsData> callback = null);
        /// <summary>
        /// The callback reports only a bool, not the resulting name, so a caller that needs the
        /// name keeps its own cityName.
        /// </summary>
        void RenameCity(string cityName, Id<IUserCity> cityId, Action<bool> callback);
        void GetFriendCity(string friendSocialId, string socialType, Action<FriendCity> callback);
        /// <summary>
        /// Sends all friend ids in one list and gets one list of FriendCity back, whereas
        /// GetFriendCity handles a single id per call.
        /// </summary>
        void GetFriendCitiesList(List<string> friendSocialIDsList, string socialType, Action<List<FriendCity>> callback);
        void InviteFriend(string socialToken, Action<bool> callback);
        void SendSocialFriendsCount(string socialToken, Action<bool> callback);
        void SendGift(SocialNetworkName socialType, string friendId, string socialUserName, Action<bool> onSuccess);
        void AskForHelp(Id<IUserCity> cityId, SocialNetworkName socialType, string friendId, string socialUserName, Id<Product> productId, int count, Action<bool> onSuccess);
        void LoadProducts(IProductsData productsData, Action<IProductsData> callback = null);
        /// <summary>
        /// Sends one product id with one count; PurchaseProducts below batches several.
        /// </summary>
        void PurchaseProduct(Id<IUserCity> userCityId, Id<Product> productId, int count, Action onSuccess = null);
        /// <summary>
        /// Keys are product ids and values are counts. Because dictionary keys are unique, each
        /// product appears once per batch: {A: 3, B: 1} sends three of A and one of B in a single
        /// request.
        /// </summary>
        void PurchaseProducts(Id<IUserCity> userCityId, Dictionary<Id<Product>, int> products, Action onSuccess = null);

        void LoadMapObjects(IMapObjectsData data, Action<IMapObjectsData> callback);

        void LoadMapBuildingsPremiumSkipData(IMapBuildingsSkipData data, Action<IMapBuildingsSkipData> callback);

        void LoadBusinessSectors(IBusinessSectorsData businessData, Action<IBusinessSectorsData> callback = null);

        /// <summary>
        /// The callback hands the three ids back alongside the map, so a handler receives the city,
        /// profile and sector that the map belongs to.
        /// </summary>
        void LoadBusinessSectroMap(Id<IUserCity> userCityId, Id<IPlayerProfile> userId, Id<IBusinessSector> businessSectorId, Action<Id<IUserCity>, ICityMap, Id<IPlayerProfile>, Id<IBusinessSector>> successCallback);

        void LoadSubSectors(Id<IUserCity> userCityId, Action<CityLockedSectors> callback);

        void UnlockSubSector(Id<IUserCity> userCityId, Id<ISubSector> subSectorId, Action<bool> successCallback);
        
        void ChooseBusinessSector(IBusinessSector sector, Id<IUserCity> cityId, Action<ICityMap> callback = null);
        
        void LoadMapObjectsAssetBundlesData(IMapObjectsAssetBundlesData data, Action<IMapObjectsAssetBundlesData> callback = null);

	    /// <summary>
	    /// Takes no data object, unlike the asset bundle loader above, and returns a
	    /// TileDataPattern nested in CdnTileMapData.
	    /// </summary>
	    void LoadMapTilesAssetBundlesData(Action<CdnTileMapData.TileDataPattern> callback = null);

        /// <summary>
        /// The single-position version reports the new object's id.
        /// </summary>
        void BuildMapObject(Id<IBusinessSector> businessSectorId, Id<IMapObjectType> type, Vector2F toVector2F, Action<Id<IMapObject>> onSuccess);

		/// <summary>
		/// The list version reports a CreateRoadResponse instead of ids.
		/// </summary>
		void BuildMapObjects(Id<IBusinessSector> businessSectorId, Id<IMapObjectType> type, List<Vector2F> toVector2F, Action<CreateRoadResponse> onSuccess);

        /// <summary>
        /// From here on, many calls take the map id as Func&lt;string&gt;. The implementation gets
        /// the current string each time it invokes the delegate, not when the caller issues the
        /// request.
        /// </summary>
        void VerifyBuildingFinished(Func<string> mapId, Action<BuildingBuildResponce> onSuccess);

        void BuildingSkip(Func<string> GetMapId, Action onSuccess);
        
        void UpgradeMapObject(Func<string> mapId, Action onSuccess);

        void PushUpgradeProduct(Func<string> mapId, Id<Product> productID, Action onSuccess);

        void RefreshUpgradeProducts(Func<string> mapId, Action<List<IProductForUpgrade>> onSuccess);

        void MoveMapObject(Func<string> mapId, Vector2F newPosition, Action<MoveMapObjectResponce> onSuccess);

        /// <summary>
        /// The isEnergy flag travels with the layout, and the result is the same
        /// MoveMapObjectResponce type that MoveMapObject returns.
        /// </summary>
        void SwitchAoeLayoutType(Func<string> mapId, AoeLayout aoeLayout, bool isEnergy, Action<MoveMapObjectResponce> onSuccsess);

        /// <summary>
        /// Takes typed ids in a list, unlike the Func&lt;string&gt; ids used by the neighbouring
        /// map-object calls.
        /// </summary>
        void DeleteRoad(List<Id<IMapObject>> ids, Action<DeleteRoadResponse> onSuccess);

        /// <summary>
        /// Mixes a Func&lt;string&gt; for the map object with typed ids for the slot and product;
        /// the success callback carries two ints.
        /// </summary>
        void StartProduceGood(Func<string> mapObjectId, Id<IProduceSlot> produceSlotId, Id<Product> productId, Action<int, int> onSuccess);

        void VerifyProduceGood(Func<string> produceSlotId, Action<int> onSuccess);

        void ShipProductFromFactory(Func<string> id, Action<int> onSuccess);

        void UnlockFactorySlot(Func<string> mapObjectId, Action<int> onSuccess);

        /// <summary>
        /// Both the map id and the slot id are delegates here, and the city id is a typed value.
        /// </summary>
        void SkipFactoryProduction(Id<IUserCity> cityId, Func<string> mapId, Func<string> slotId, Action<bool> onSuccess);

        /// <summary>
        /// The result maps each int key to a list of map-object ids.
        /// </summary>
        void GetHappinessInfo(Action<Dictionary<int, List<Id<IMapObject>>>> onSuccess);

        void StartGrowing(Func<string> mapObjectId, Id<Product> productId, Action onSuccess);

        void VerifyGrowing(Func<string> mapObjectId, Action<int> onSuccess);

        void Harvesting(Func<string> mapObjectId, Id<IUserCity> userId, Action<int> onSuccess);

        void SkipAgriculturalGrowing(Id<IUserCity> cityId, Func<string> mapId, Action<bool> onSuccess);

        void FertilizeAgriculturalGrowing(Id<IUserCity> cityId, Func<string> mapId, Action<int> onSuccess);

        /// <summary>
        /// The crystal is chosen by an ECrystallColor value, and the result is an ISlotPack.
        /// </summary>
        void BoostSlotWithCrystal(Id<IBusinessSector> businessSectorId, Func<string> mapObjectId, Id<IProduceSlot> produceSlotId, ECrystallColor crystaType, Action<ISlotPack> onSuccess);

        /// <summary>
        /// Success carries no data, while the separate failure delegate carries a float.
        /// </summary>
        void CheckEntertainmentStatus(Func<string> mapObjectId, Action onSucces, Action<float> onFailed);

        void StartEntertainmentCycle(Func<string> mapObjectId, Action onSuccess);

        void ShipEntertainmentAward(Id<IUserCity> userCityId, Func<string> mapObjectId, Action<int> onSucces);

        void StartCrystalResearch(Func<string> laboratoryID, Action<IUserCrystalsResearchResultData> oFinished);

        void CollectCrystalsInLab(Func<string> laboratoryID, Action<IUserCrystalsCollectResultData> oFinished);

        void SkipResearchWaiting(Func<string> laboratoryID, Action onConfirmedSkip);

	    /// <summary>
	    /// The order desk calls below return IOrderDesks from Load, CompleteOrder,
	    /// CompleteOrderByAd and RejectOrder.
	    /// </summary>
	    void LoadOrderDesks(IOrderDesks orderDesks, Action<IOrderDesks> onSuccess);

		void TakeTruckAward(Id<Product> productID, Id<IOrderTruck> orderTruckID, Action onSuccess);

        /// <summary>
        /// Takes both the slot and the whole desk set, and the callback receives an IOrderDesks.
        /// </summary>
        void CompleteOrder(IOrderSlot orderSlot, IOrderDesks orderDesks, Action<IOrderDesks> onSucces);

		void CompleteOrderByAd(IOrderSlot orderSlot, IOrderDesks orderDesks, Action<IOrderDesks> onSucces);

        void RejectOrder(IOrderSlot orderSlot, IOrderDesks orderDesks, Action<IOrderDesks> onSucces);

        /// <summary>
        /// Overloaded with the IOrderTruck version below. The compiler picks the overload by the
        /// static type of the first argument, so passing a null literal there does not compile
        /// because it is ambiguous.
        /// </summary>
        void SkipOrderWaiting(IOrderSlot orderSlot, Action onSucces);

        void LoadCityOrderDesk(ICityOrderDesk cityOrderDesk, Action<ICityOrderDesk> onSuccess);

        void LoadSlot(ITruckSlot truckSlot, Action onSuccess);

        void SendCityOrder(IOrderTruck orderTruck, Action onSuccess);

        void SendCityOrderByVideo(IOrderTruck orderTruck, Action onSuccess);

        void SkipOrderWaiting(IOrderTruck truckSlot, Action onSuccess);

		void LoadAuctionConfigs(IAuctionConfigData auctionConfigData, Action<IAuctionConfigData> callback = null);

        /// <summary>
        /// Takes no data object, unlike the other Load methods; the optional callback receives a
        /// list of lots.
        /// </summary>
        void LoadUserTradeData(Action<List<ILot>> callback = null);

        /// <summary>
        /// Takes the slot number, and the callback carries three ints.
        /// </summary>
        void AddNewTradeSlot(int slotNumber, Action<int, int, int> callback = null);

        void LoadProductCategoryData(IProductCategoryData productCategory, Action<IProductCategoryData> callback = null);

	    void LoadShopLots(ProductsFilterType filterType, Action<IShopLots> callback = null);

        void BuyoutLot(ILot lot, Action<bool> onSuccess = null);

        void CreateLot(ILot newLot, Action<ILot> onSuccess = null);

        /// <summary>
        /// Identifies the lot by an int id, while the other lot operations take the ILot itself.
        /// </summary>
        void CollectLotCoins(int lotId, Action<ILot> onSuccess);

        void CloseLot(ILot lot, Action<bool> onSuccess = null);

        /// <summary>
        /// Takes no lot at all, and the optional callback receives a single int.
        /// </summary>
        void CheckSelledProducts(Action<int> onSuccess = null);

        void CloseLotByAd(ILot lot, Action<bool> onSuccess = null);

        void LoadAchievementsData(IAchievementsData achievementsData, Action<IAchievementsData> onSuccess);

        void LoadUserAchievementsData(IUserAchievementsData userAchievementsData, Action<IUserAchievementsData> onSuccess);

        void VerifyAchievementUnlocked(Id<Achievement> id, Action onSuccess);

        void TakeAchievementAward(Id<Achievement> id, Action<List<IAwardAction>> onSuccess);

        /// <summary>
        /// Billing items are loaded in the same in-type, out-type shape as the other balance data.
        /// </summary>
        void LoadBillingsItemsData(IBillingsItemsData billingsItemsData, Action<IBillingsItemsData> onSuccess);

        /// <summary>
        /// The receipt travels as a JSON string, and the signature travels as a key-value pair of
        /// two strings. Success reports two bools and an int, and onFailed is a separate delegate
        /// with no arguments.
        /// </summary>
        void PurchaseBillingItem(Id<IBillingsItem> billingItemId, string jsonReceipt, KeyValuePair<string, string> signaturePurchaseJsonPair, Action<bool, bool, int> onSuccess, Action onFailed);

        void LoadSoftCurrencyBundles(ISoftCurrencyBundlesData bundlesData, Action<ISoftCurrencyBundlesData> onSuccess);

        void PurchaseSoftCurrencyBundle(Id<ISoftCurrencyBundle> bundleId, Action callback);

        void LoadGiftCardItemsData(Action<List<IGiftCardItem>> onSuccess);

        void PurchaseGiftCard(int value, string username, string email, string countryCode, CardType cardType, Action onSuccess);

        void LoadQuestBalanceData(IQuestBalanceData questBalanceData, Action<IQuestBalanceData> onSucsess);

        void LoadAwardDescriptions(IAwardDescriptionsData data, Action<IAwardDescriptionsData> onSuccess);

        void LoadUserQuestsData(IUserQuestData userQuestData, Action<IUserQuestData> onSucsess);

        /// <summary>
        /// The quest calls all take the quest id; only CollectQuest also needs the city id and
        /// returns award actions.
        /// </summary>
        void VerifyQuestUnlocked(Id<IQuest> questId, Action onSuccess);

        void StartQuest(Id<IQuest> questId, Action onSuccess);

        void VerifyQuestFinished(Id<IQuest> questId, Action onSuccess);

        void CollectQuest(Id<IQuest> questId, Id<IUserCity> cityId, Action<List<IAwardAction>> onSuccess);

        void LoadBuildingsUnlockBalanceData(IBuildingsUnlockData data, Action<IBuildingsUnlockData> onLoad);

        /// <summary>
        /// Needs the city id as well as the data object, unlike the two unlock balance loaders next
        /// to it.
        /// </summary>
        void LoadUserBuildingsUnlockData(IUserUnlockBuildings data, Id<IUserCity> cityId, Action<IUserUnlockBuildings> onLoad);

        void LoadBuildingCountForPlayerLevel(IBuildingsForPlayerLevelCount data, Action<IBuildingsForPlayerLevelCount> onLoad);
        
        void LoadPushNotificationsData(Action<NotificationList> onSuccess);

        /// <summary>
        /// Takes no callback, so the caller gets no confirmation through this interface.
        /// </summary>
        void SendPushNotificationsToken(string token);

        /// <summary>
        /// The caller passes the last notification id it has, and receives a list of notifications.
        /// </summary>
        void UpdateNotificationList(Id<IInGameNotification> lastNotificationId, Action<List<IInGameNotification>> onSuccess);

        /// <summary>
        /// The optional onSuccess comes before the optional socialUserName, so a caller that wants
        /// to supply a name must also pass onSuccess or use a named argument.
        /// </summary>
        void UseNotification(Id<IUserCity> cityId, Id<IInGameNotification> notificationId, Action onSuccess = null, string socialUserName = "");

        /// <summary>
        /// The rules parameter is typed object, so any value compiles here, and the implementation
        /// must handle whatever it is given.
        /// </summary>
        void CreateNotification(NotificationTypes type, string title, string message, object rules, Action<IInGameNotification> onSuccess = null);

        /// <summary>
        /// Breaks the Load pattern: the callback is a plain Action and returns no data object.
        /// </summary>
        void LoadSkipIntervalsBalanceData(ISkipIntervalsData skipIntervalsData, Action callback = null);

        /// <summary>
        /// The teaching calls report different results: start reports an int, verify reports a
        /// float, and finish and skip report nothing.
        /// </summary>
        void StartTeaching(Func<string> mapObject, int studentsCount, Action<int> onSuccess);

        void VerifyTeaching(Func<string> mapObject, Action<float> onSuccess);

        void FinishTeaching(Func<string> mapObject, Action onSuccess);

        void SkipTeaching(Func<string> mapObject, Action onSuccess);

		void GetRewardInfoForVideo(Action<List<IAwardAction>> onSuccess = null);

		void GetRewardItemForVideo(Action<List<IAwardAction>> onSuccess = null);

		/// <summary>
		/// Takes a string key before the optional callback; the result is a list of award actions,
		/// like the two calls above.
		/// </summary>
		void ClimeRewardForVideo(string sekretKey, Action<List<IAwardAction>> onSuccess = null);

        void LoadDailyBonusBalanceData(IDailyBonusBalanceData dailyBalanceData, Action<IDailyBonusBalanceData> onSucsess);

        /// <summary>
        /// The day is passed as an int, and the award actions come back as a list.
        /// </summary>
        void CollectDailyBonus(int day, Action<List<IAwardAction>> onSucsess);

        void LoadHintsBalanceData(IHintsBalanceData hintsBalanceData, Action<IHintsBalanceData> onSuccess);

        /// <summary>
        /// Takes no callback, so completion is not reported through this interface.
        /// </summary>
        void SoftTutorialCompleted(SoftTutorialType softTutorialType);

        void StepCompleted(Action onSucces);

        /// <summary>
        /// Takes a step number, whereas StepCompleted takes none.
        /// </summary>
        void JumpStep(int step, Action onSucces);

        void LoadLanguages(Action<List<AllaVex.GameLogic.Localization.Models.LanguageVersion>> onSuccess);

        /// <summary>
        /// The language list selects what is requested, and the data object goes in and comes back
        /// as the same type.
        /// </summary>
        void LoadLocalizationData(AllaVex.GameLogic.Localization.Models.api.ILocalizationData localizationData, List<string> languages, Action<AllaVex.GameLogic.Localization.Models.api.ILocalizationData> onSuccess);

		void GetTaxesInfo(Action<CityTaxes> callback);

		void CollectTaxes(Action<int, int> callback);

        /// <summary>
        /// Has the same signature as LoadSupplyInfo below; both report a FoodSupplyInfosResponse.
        /// </summary>
        void ReLoadSupplyInfo(Action<FoodSupplyInfosResponse> onSuccess);

        void LoadSupplyInfo(Action<FoodSupplyInfosResponse> onSuccess);

        /// <summary>
        /// The per-building supply calls report a FoodSupplyBuildingInfoResponse rather than the
        /// list-wide response above.
        /// </summary>
        void PushSupplyProduct(Id<ISupplyFoodSlotItem> slotID, Id<IMapObject> mapObjectID, Action<FoodSupplyBuildingInfoResponse> onSuccess);

        void ClaimSupplyReward(Id<IMapObject> mapObjectID, Action<FoodSupplyBuildingInfoResponse> onSuccess);

        void FillSupplyItemsByVideo(Id<IMapObject> mapObjectID, Action<FoodSupplyBuildingInfoResponse> onSuccess);

        void CollectCoins(Id<IMapObject> mapObjectId, Action<CollectCoinsResponse> onSuccess);

        void LoadUserCasino(Action<CasinoData> onSuccess);

        void SpinCasinoRoulette(Action<int> onSuccess);

        void ClaimCasinoReward(Action onSuccess);

        /// <summary>
        /// Takes the same four inputs as LoadBusinessSectroMap, but its callback receives only the
        /// map.
        /// </summary>
        void LoadGlobalCityMap(Id<IUserCity> userCityId, Id<IPlayerProfile> userId, Id<IBusinessSector> businessSectorId, Action<IGlobalCityMap> successCallback);

        /// <summary>
        /// The server time arrives as a long.
        /// </summary>
        void GetServerTime(Action<long> callback);

        void RepairBuilding(Id<IMapObject> mapID, Action onServerConfirmedRepair);

        /// <summary>
        /// Has no callback parameter, so callers get no confirmation through this interface.
        /// </summary>
        void UnlockCar(Id<IOrderTruck> carToUnlock);

        #endregion
    }
}
