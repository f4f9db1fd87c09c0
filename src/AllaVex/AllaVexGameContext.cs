/*
 * Wires the game's objects through StrangeIoC: mapBindings records which class answers each
 * interface, which commands each signal runs and which mediator each view gets, then builds the
 * first scene's objects, and Launch sets the start chain going. Two lifetimes run through every
 * group: ToSingleton for settings, services, balance, player and city state that all consumers
 * must share, and plain To for records, where each GetInstance yields a new object with its
 * [Inject] members filled. Signal and tutorial action types are found by reflection over this
 * assembly instead of being listed. The static InjectionBinder lets code outside injection reach
 * the same bindings.
 */
using System.Linq;
using AllaVex.Engine.BuildingSystem.CityCamera;
using AllaVex.Engine.BuildingSystem.MapObjects.ConstractAnimations;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Extensions.Agricultural;
using AllaVex.Engine.UI.Extensions.Authorize;
using AllaVex.Engine.UI.Extensions.FriendListPanel;
using AllaVex.Engine.UI.Extensions.HeadQuarterPanel;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using AllaVex.Engine.UI.Extensions.Trade;
using AllaVex.Engine.UI.Mediators;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.Engine.UI.Views.Casino;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.Engine.UI.Views.Energy;
using AllaVex.Engine.UI.Views.Entertaiment;
using AllaVex.Engine.UI.Views.FactoryPanelView;
using AllaVex.Engine.UI.Views.LevelUpPanel;
using AllaVex.Engine.UI.Views.SettingsPanel;
using AllaVex.Engine.Storyline;
using AllaVex.Engine.BuildingSystem.CityMap;
using AllaVex.Engine.Utilities.AssetBundles.api;
using AllaVex.Engine.Utilities.AssetBundles.Impl;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.Achievements.api;
using AllaVex.GameLogic.Achievements.impl;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Impl;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Impl;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Impl;
using AllaVex.GameLogic.Casino.Controller;
using AllaVex.GameLogic.Casino.Model;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.GameLogic.City.Models.Impl;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.Common.Controllers.Commands;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Crystals.Api;
using AllaVex.GameLogic.Crystals.Impl;
using AllaVex.GameLogic.FoodSupply;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Iap.api;
using AllaVex.GameLogic.Iap.impl;
using AllaVex.GameLogic.InGameNotifications;
using AllaVex.GameLogic.InGameNotifications.Extensions;
using AllaVex.GameLogic.Localization.Models.api;
using AllaVex.GameLogic.Localization.Models.impl;
using AllaVex.GameLogic.MinePanel;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Models;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Impl;
using AllaVex.GameLogic.Settings.GamePrefs;
using AllaVex.GameLogic.Settings.GameSettings.Models.Api;
using AllaVex.GameLogic.SoftCurrencyStore;
using AllaVex.GameLogic.SocialCommunicator.api;
using AllaVex.GameLogic.SocialCommunicator.impl;
using AllaVex.GameLogic.StartApplicationSequence;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using AllaVex.GameLogic.Utilities;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.ServerCommunication.Models;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.LanraRa.Utilities.DataManager.Models.impl;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.Utilities.Serializers;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model.api;
using Assets.Scripts.Engine.Analytics.Model.impl;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.CityMap.Highlightings;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.Engine.UI.Views.WorldSpaceUI;
using Assets.Scripts.Engine.UI.Extensions.MapObjects.Mines;
using Assets.Scripts.Engine.UI.Views;
using Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel;
using Assets.Scripts.Engine.UI.Views.DailyBonus;
using Assets.Scripts.Engine.UI.Views.FriendVisit;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup;
using Assets.Scripts.Engine.UI.Views.Restaurant;
using Assets.Scripts.Engine.UI.Views.Trade;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.AdControl;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.CityOrderDesks;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.OrderDesks;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.AdControl;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.Mines;
using Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api;
using Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.impl;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.impl;
using Assets.Scripts.GameLogic.DailyBonus.Api;
using Assets.Scripts.GameLogic.DailyBonus.Impl;
using Assets.Scripts.GameLogic.ServerCommunication.Models.SocketClient;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using UnityEngine;
using BuildingsForPlayerLevelCount = AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches.BuildingsForPlayerLevelCount;
using BuildingsUnlockData = AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches.BuildingsUnlockData;
using BuildingUnlockData = AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches.BuildingUnlockData;
using GameDebug = Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.impl.Debug;
using TruckSlot = AllaVex.GameLogic.CityOrderDesk.TruckSlot;

namespace AllaVex
{
	/// <summary>
	/// The game's context: binds the models and services, the signals, the commands to their signals and the views to
	/// their mediators, and holds the objects of the first scene (<see cref="AllaVexGameScene"/>); Launch starts the
	/// start sequence by dispatching StartInitApplicationSignal.
	/// </summary>
	public class AllaVexGameContext : MVCSContext
	{
		/// <summary>The context's injection binder, for code that is not injected (the JSON converters).</summary>
		public static IInjectionBinder InjectionBinder { get; private set; }

		/// <summary>The objects of the first scene under the root (UI, camera, map objects' managers, ...).</summary>
		public AllaVexGameScene Scene { get; private set; }

		/// <summary>
		/// With automatic startup flags the base constructor itself runs the startup, calling
		/// mapBindings and then Launch, so all binding and the start signal's dispatch happen
		/// inside this constructor call. Manual flags leave those steps to the caller. This body
		/// adds nothing to the base.
		/// </summary>
		public AllaVexGameContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
		{
		}

		/// <summary>
		/// Runs once per context during startup, before Launch. The groups below only record
		/// bindings, and StrangeIoC builds a class bound with To when it is first requested, so
		/// their relative order matters little. Only steps that do work at once, such as
		/// BindSettings and the scene below, depend on what is already in place when they run.
		/// </summary>
		protected override void mapBindings()
		{
			// A static shared by all contexts: each context that maps its bindings overwrites it,
			// so it refers to the binder of the most recently mapped context, not necessarily the
			// one that built a given object.
			InjectionBinder = injectionBinder;

			BindSettings();
			BindSignals();
			BindServices();
			BindBalanceData();
			BindPlayerModels();
			BindCityModels();
			BindPerRecordModels();
			BindTutorialAndHints();
			BindCommands();
			BindMediators();

			// the scene's objects last: they awake (and their views meet their mediators) once everything is bound
			Scene = new AllaVexGameScene(contextView);
			Scene.Bind(injectionBinder);
			Scene.Activate();
		}

		public override void Launch()
		{
			// Debug here is Unity's log, not the injected IDebug; the game's own Debug class is
			// reached in this file only through the GameDebug alias bound in BindServices.
			Debug.Log("AllaVexGameContext: launch, StartInitApplicationSignal");
			// The listener is added before the dispatch: should the start chain reach
			// FinishApplicationInitSignal while Dispatch is still running, a listener added
			// afterwards would miss it. AddOnce drops the listener after its first call, so a
			// later dispatch of that signal logs nothing.
			injectionBinder.GetInstance<FinishApplicationInitSignal>()
				.AddOnce(() => Debug.Log("AllaVexGameContext: FinishApplicationInitSignal, the game has started"));
			// The start chain is bound with Once, so StrangeIoC drops that binding after it fires;
			// dispatching StartInitApplicationSignal again in this context does not rerun the
			// start sequence.
			injectionBinder.GetInstance<StartInitApplicationSignal>().Dispatch();
		}

		/// <summary>The build settings (Resources/BuildSettings), the player's settings and preferences.</summary>
		private void BindSettings()
		{
			// InitBuildSettings receives the new object by ref, so it may fill it or put a
			// different object in its place; the binding below takes whatever the variable holds
			// afterwards. The context view must carry an AllaVexGameRoot, otherwise GetComponent
			// returns null and this line throws out of mapBindings.
			IBuildSettings buildSettings = new BuildSettings();
			contextView.GetComponent<AllaVexGameRoot>().BuildSettings.InitBuildSettings(ref buildSettings);
			// ToValue binds this very object, so every IBuildSettings injection gets the same
			// instance and the injector never constructs one.
			injectionBinder.Bind<IBuildSettings>().ToValue(buildSettings);

			// Singletons: each is built on first request and then shared by every object of this
			// context that injects it; a new context builds its own.
			injectionBinder.Bind<IGameSettings>().To<GameSettings>().ToSingleton();
			injectionBinder.Bind<IGamePrefs>().To<GamePrefs>().ToSingleton();
			injectionBinder.Bind<ILocalDataManager>().To<LocalDataManager>().ToSingleton();
		}

		/// <summary>Every signal of the game: one instance each (a signal is the same object for all who inject it).</summary>
		private void BindSignals()
		{
			// Reflection finds every concrete BaseSignal type in the assembly that holds this
			// context, so a new signal class there is bound without editing this method; signals
			// declared in other assemblies are not covered. Abstract and open generic types are
			// skipped because the injector could not construct them.
			var signalTypes = typeof(AllaVexGameContext).Assembly.GetTypes()
				.Where(t => typeof(BaseSignal).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
			foreach (var signalType in signalTypes)
			{
				// The type is bound to itself as a singleton, so within this context all code that
				// injects a given signal shares one object, and a listener added by one party
				// hears dispatches made by any other.
				injectionBinder.Bind(signalType).ToSingleton();
			}
		}

		/// <summary>The game server, time, debugging, timers, analytics, purchases, social network, object pools.</summary>
		private void BindServices()
		{
			injectionBinder.Bind<IServerCommunicator>().To<ServerCommunicator>().ToSingleton();
			injectionBinder.Bind<IServerRequest>().To<ServerRequest>().ToSingleton();
			injectionBinder.Bind<IServerTime>().To<ServerTime>().ToSingleton();
			injectionBinder.Bind<IStringSerializer>().To<JsonStringSerializer>().ToSingleton();
			injectionBinder.Bind<ISocketClient>().To<SocketClient>().ToSingleton();

			// GameDebug is the alias at the top of the file for the Debug class of the
			// CustomDebugging.Models.impl namespace; it is what BillingsItem's jDebug and every
			// other IDebug injection receive.
			injectionBinder.Bind<IDebug>().To<GameDebug>().ToSingleton();
			injectionBinder.Bind<ITimerManager>().To<TimerManager>().ToSingleton();
			// Bound by its own class rather than an interface, so only code that injects
			// PushNotificationsManager itself receives this singleton.
			injectionBinder.Bind<PushNotificationsManager>().ToSingleton();

			injectionBinder.Bind<INanoAnalytics>().To<NanoAnalytics>().ToSingleton();
			injectionBinder.Bind<IAppsFlyerWrapper>().To<AppsFlyerWrapper>().ToSingleton();
			// The Editor implementations are what this context binds for push notifications,
			// purchases and player support; the IIapManager that BillingsItem injects as
			// jIapManager is the EditorIapManager bound below, and no other implementation of
			// these interfaces is bound here.
			injectionBinder.Bind<IPushNotificationsController>().To<EditorPushNotificationsController>().ToSingleton();
			// Named binding: only an injection that asks for this AnalyticsType name gets the
			// wrapper; an unnamed IAnalytics injection has no binding to use in this context.
			injectionBinder.Bind<IAnalytics>().To<DeltaDnaAnalyticsWrapper>().ToSingleton().ToName(AnalyticsType.DeltaDna);
			injectionBinder.Bind<IIapManager>().To<EditorIapManager>().ToSingleton();
			// Both names resolve to the same class; an injection point has to ask for Primary or
			// Secondary, because neither binding is the unnamed default.
			injectionBinder.Bind<ISocialNetworkCommunicator>().To<FacebookSocialNetworkCommunicator>().ToSingleton()
				.ToName(SocialNetworkCommunicatorTypes.Secondary);
			injectionBinder.Bind<ISocialNetworkCommunicator>().To<FacebookSocialNetworkCommunicator>().ToSingleton()
				.ToName(SocialNetworkCommunicatorTypes.Primary); // the settings panel, the bank: the only communicator there is
			injectionBinder.Bind<IInGameNotificationsManager>().To<InGameNotificationsManager>().ToSingleton();
			injectionBinder.Bind<Assets.Scripts.Engine.ExternalServices.Model.api.IPlayerSupportWrapper>()
				.To<Assets.Scripts.Engine.ExternalServices.Model.api.EditorPlayerSupportWrapper>().ToSingleton();

			injectionBinder.Bind<IInputController>().To<InputController>().ToSingleton();
			// Bind on the binding adds a second key, so both IObjectsPull and IObjectPullWithLevel
			// resolve to MObjectsPull. Unlike the services around it, this has no ToSingleton, so
			// each injection of either interface builds its own MObjectsPull.
			injectionBinder.Bind<IObjectsPull>().Bind<IObjectPullWithLevel>().To<MObjectsPull>();
		}

		/// <summary>The game balance that CommandLoadGameBalance loads (each one filled in place from its route).</summary>
		private void BindBalanceData()
		{
			// These are singletons so that the object CommandLoadGameBalance fills is the one
			// every consumer injects; bound with plain To, each consumer would get a new, unfilled
			// object instead.
			injectionBinder.Bind<IMapObjectsAssetBundlesData>().To<MapObjectsAssetBundlesData>().ToSingleton();
			injectionBinder.Bind<IUserLevelsData>().To<MUserLevelsBalanceData>().ToSingleton();
			injectionBinder.Bind<IBusinessSectorsData>().To<BusinessSectorsData>().ToSingleton();
			injectionBinder.Bind<IProductsData>().To<ProductsData>().ToSingleton();
			injectionBinder.Bind<IMapObjectsData>().To<MapObjectsData>().ToSingleton();
			injectionBinder.Bind<IAuctionConfigData>().To<AuctionConfigData>().ToSingleton();
			injectionBinder.Bind<IProductCategoryData>().To<ProductCategoryData>().ToSingleton();
			injectionBinder.Bind<IQuestBalanceData>().To<QuestBalanceData>().ToSingleton();
			// BuildingsUnlockData is the alias at the top of the file, which pins the
			// DevelompentBranches class; the same holds for BuildingsForPlayerLevelCount below and
			// BuildingUnlockData among the records.
			injectionBinder.Bind<IBuildingsUnlockData>().To<BuildingsUnlockData>().ToSingleton();
			injectionBinder.Bind<IAchievementsData>().To<MAchievementsData>().ToSingleton();
			// The billing data is one shared singleton, while the per-record IBillingsItem binding
			// below is separate, so each BillingsItem created through the injector is its own
			// object with its own IsActive and IapProduct.
			injectionBinder.Bind<IBillingsItemsData>().To<BillingsItemsData>().ToSingleton();
			injectionBinder.Bind<IDailyBonusBalanceData>().To<DailyBonusBalanceData>().ToSingleton();
			injectionBinder.Bind<ITileMapData>().To<CdnTileMapData>().ToSingleton();
			injectionBinder.Bind<ILocalizationData>().To<LocalizationData>().ToSingleton();
			injectionBinder.Bind<ISkipIntervalsData>().To<MSkipIntervalsData>().ToSingleton();
			injectionBinder.Bind<IGiftCardItemsData>().To<GiftCardItemsData>().ToSingleton();
			injectionBinder.Bind<IBuildingsForPlayerLevelCount>().To<BuildingsForPlayerLevelCount>().ToSingleton();
			injectionBinder.Bind<IHintsBalanceData>().To<HintsBalanceData>().ToSingleton();
			injectionBinder.Bind<IAwardDescriptionsData>().To<AwardDescriptionsData>().ToSingleton();
			injectionBinder.Bind<ISoftCurrencyBundlesData>().To<SoftCurrencyBundlesData>().ToSingleton();
		}

		/// <summary>The player: profile, levels, quests, achievements, unlocked buildings, casino, orders.</summary>
		private void BindPlayerModels()
		{
			// The player's state is shared: the IPlayerProfile that BillingsItem injects as
			// jPlayerProfile is this singleton, built once per context and seen by every consumer.
			injectionBinder.Bind<IPlayerProfile>().To<PlayerProfile>().ToSingleton();
			injectionBinder.Bind<IPlayerResources>().To<PlayerResources>().ToSingleton();
			injectionBinder.Bind<IUserUnlockBuildings>().To<UserUnlockBuilings>().ToSingleton();
			injectionBinder.Bind<AllaVex.GameLogic.PlayerProfile.Models.Api.INewShopBuildItem>().To<MNewShopBuildItem>().ToSingleton(); // the buildings new in the shop
			injectionBinder.Bind<IUserQuestData>().To<UserQuestData>().ToSingleton();
			injectionBinder.Bind<IUserAchievementsData>().To<MUserAchievementsData>().ToSingleton();
			injectionBinder.Bind<IUserCasino>().To<UserCasino>().ToSingleton();
			injectionBinder.Bind<IOrderDesks>().To<OrderDesks>().ToSingleton();
			injectionBinder.Bind<ICityOrderDesk>().To<CityOrderDesk>().ToSingleton();
			injectionBinder.Bind<IAuctionData>().To<AuctionData>().ToSingleton();
			injectionBinder.Bind<IRestaurant>().To<Restaurant>().ToSingleton();
		}

		/// <summary>The city: the game manager, the camera, construction, population, happiness, food supply, highlightings.</summary>
		private void BindCityModels()
		{
			injectionBinder.Bind<IGameManager>().To<GameManager>().ToSingleton();
			injectionBinder.Bind<ICamera>().To<MCamera>().ToSingleton();
			injectionBinder.Bind<IConstructionController>().To<ConstructionController>().ToSingleton();
			// BuildingConstructor and RoadConstructor are bound by their own class, so they are
			// reached only by injecting that class; each is one shared instance.
			injectionBinder.Bind<BuildingConstructor>().ToSingleton();
			injectionBinder.Bind<RoadConstructor>().ToSingleton();
			injectionBinder.Bind<ICityPopulation>().To<MCityPopulation>().ToSingleton();
			injectionBinder.Bind<IHappinessData>().To<HappinessData>().ToSingleton();
			injectionBinder.Bind<IFoodSupplyService>().To<FoodSupplyService>().ToSingleton();
			injectionBinder.Bind<IProductTextureContainer>().To<ProductTextureContainer>().ToSingleton();
			injectionBinder.Bind<ISectorStatusUtil>().To<SectorStatusUtil>().ToSingleton();
			injectionBinder.Bind<IAsyncTileMapLoader>().To<AssetBundlesTileMapLoader>().ToSingleton();
			injectionBinder.Bind<ITileMapDisposer>().To<ResourcesTileMapDisposer>().ToSingleton();

			// Three named singletons of one interface: an injection point picks one by the exact
			// name string, which here equals the class name. An injection with another name, or
			// none, gets none of them.
			injectionBinder.Bind<IMapObjectsHighlightController>().To<HappinessHighlightController>().ToSingleton()
				.ToName("HappinessHighlightController");
			injectionBinder.Bind<IMapObjectsHighlightController>().To<PowerPlantHighlightController>().ToSingleton()
				.ToName("PowerPlantHighlightController");
			injectionBinder.Bind<IMapObjectsHighlightController>().To<FoodSupplyHighlightController>().ToSingleton()
				.ToName("FoodSupplyHighlightController");
		}

		/// <summary>What is made anew for each record read from JSON (the converters' GetInstance) or cloned:
		/// maps, map objects, their slots, quests and their conditions and awards, orders, lots, notifications.</summary>
		private void BindPerRecordModels()
		{
			// city and maps
			injectionBinder.Bind<IUserCity>().To<MUserCity>();
			// From here to the end of this method no binding has ToSingleton: each GetInstance
			// builds a new object and fills its [Inject] members, which is what lets one binding
			// serve every record of a kind. Adding ToSingleton to any of them would make all
			// records of that type one shared object.
			injectionBinder.Bind<ICityMap>().To<MCityMap>();
			injectionBinder.Bind<ICityGrid>().To<MCityGrid>();
			injectionBinder.Bind<ICityGridCell>().To<MCityGridCell>();
			injectionBinder.Bind<IGlobalCityMap>().To<MGlobalCityMap>();
			injectionBinder.Bind<IBusinessSector>().To<BusinessSector>();
			injectionBinder.Bind<IEnergyData>().To<MEnergyData>();
			injectionBinder.Bind<IGroundBlock>().To<GroundBlock>();

			// map objects (ConverterIMapObject: one per building_logic_type)
			injectionBinder.Bind<IMapObject>().To<MMapObject>();
			// Each map object interface has exactly one class here; a type requested from the
			// injector without a binding in this context cannot be created, so a new kind of map
			// object needs its line added.
			injectionBinder.Bind<IMapBuilding>().To<MapBuilding>();
			injectionBinder.Bind<IRoad>().To<MRoad>();
			injectionBinder.Bind<IDwellingHouseMapObject>().To<MDwellingHouseMapObject>();
			injectionBinder.Bind<IWarehouseMapObject>().To<WarehouseMapObject>();
			injectionBinder.Bind<ICityHall>().To<MCityHall>();
			injectionBinder.Bind<IMuseumBuilding>().To<MuseumBuilding>();
			injectionBinder.Bind<IFactoryObject>().To<FactoryObject>();
			injectionBinder.Bind<IHeadQuarter>().To<MHeadQuarter>();
			injectionBinder.Bind<ILaboratory>().To<MLaboratory>();
			injectionBinder.Bind<IPowerPlantMapObject>().To<MPowerPlantMapObject>();
			injectionBinder.Bind<IPowerStationMapObject>().To<MPowerStationMapObject>();
			injectionBinder.Bind<IMineObject>().To<MineObject>();
			injectionBinder.Bind<IEntertainmentBuilding>().To<EntertainmentBuilding>();
			injectionBinder.Bind<ICinemaBuilding>().To<CinemaMapObject>();
			injectionBinder.Bind<IAgriculturalField>().To<AgriculturalField>();
			injectionBinder.Bind<IDecorationMapObject>().To<MDecorationMapObject>();
			injectionBinder.Bind<IOrderDeskMapBuilding>().To<OrderDeskMapBuilding>();
			injectionBinder.Bind<ICityOrderDeskMapBuilding>().To<CityOrderDeskMapBuilding>();
			injectionBinder.Bind<ISupplyFoodMapBuilding>().To<SupplyFoodMapBuilding>();
			injectionBinder.Bind<ICasinoBuilding>().To<MCasinoBuilding>();
			injectionBinder.Bind<IBurgerBuilding>().To<MBurgerBuilding>();
			injectionBinder.Bind<ITradingShopBuilding>().To<MTradingShopBuilding>();
			injectionBinder.Bind<ITradingMarketBuilding>().To<MTradingMarketBuilding>();
			injectionBinder.Bind<IIntercityRoad>().To<MIntercityRoad>();
			injectionBinder.Bind<IQuestsBuilding>().To<MQuestsBuilding>();
			injectionBinder.Bind<IBuildingProduceHappiness>().To<BuildingProduceHappiness>();
			injectionBinder.Bind<IProductForUpgrade>().To<ProductForUpgrade>();
			injectionBinder.Bind<IProductsToUnlock>().To<ProductsToUnlock>();
			injectionBinder.Bind<IProductsToUnlockItem>().To<ProductsToUnlockItem>();

			// the parts of a map object's view (MapObjectView.GetComponentsNames)
			injectionBinder.Bind<IMapObjectViewComponent>().To<MapObjectSelect>().ToName("SelectComponent");
			// Each view part is found by its name string, not its class, so the string must equal
			// what MapObjectView.GetComponentsNames yields; renaming a class is harmless, but a
			// changed name string no longer matches. Names do not always follow the class:
			// MapObjectProgressBarComponent sits under ProgressBarComponent and
			// MapObjectsVFXComponent under VFXComponent. None is a singleton, so every map object
			// view gets its own set of parts.
			injectionBinder.Bind<IMapObjectViewComponent>().To<MapObjectDrag>().ToName("DragComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<MapObjectStaticAnimations>().ToName("StaticAnimationsComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<MapObjectConstractAnimationsComponent>().ToName("ConstractAnimationsComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<MapObjectSemiTransparentComponent>().ToName("ObjectSemiTransparentComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<MotionArrowsComponent>().ToName("MotionArrowsComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<MapObjectProgressBarComponent>().ToName("ProgressBarComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<MapObjectsVFXComponent>().ToName("VFXComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<BuildingAttentionComponent>().ToName("BuildingAttentionComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<ColorHighlightComponent>().ToName("ColorHighlightComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<UpgradeAbilityComponent>().ToName("UpgradeAbilityComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<PowerNeedHighlightComponent>().ToName("PowerNeedHighlightComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<PowerGeneratorHighlightComponent>().ToName("PowerGeneratorHighlightComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<MapObjectNeedHappinessComponent>().ToName("MapObjectNeedHappinessComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<MapObjectProduceHappinessComponent>().ToName("MapObjectProduceHappinessComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<SupplyFoodHighlightComponent>().ToName("SupplyFoodHighlightComponent");
			injectionBinder.Bind<IMapObjectViewComponent>().To<SupplyFoodNeedHighlightComponent>().ToName("SupplyFoodNeedHighlightComponent");

			// production, food supply, levels, crystals
			injectionBinder.Bind<IProduceSlot>().To<ProduceSlot>();
			// Each GetInstance gives a new slot, level or crystal result object, so slots built
			// this way for different buildings are distinct objects.
			injectionBinder.Bind<IProducingItemData>().To<ProducingItemData>();
			injectionBinder.Bind<ISlotPack>().To<SlotPack>();
			injectionBinder.Bind<ISupplyFoodInfo>().To<SupplyFoodInfo>();
			injectionBinder.Bind<ISupplyFoodSlotItem>().To<SupplyFoodSlotItem>();
			injectionBinder.Bind<IObjectLevelData>().To<MObjectLevelData>();
			injectionBinder.Bind<ICrystallPackData>().To<CrystallPackData>();
			injectionBinder.Bind<IUserCrystalsResearchResultData>().To<MUserCrystalsResearchResultData>();
			injectionBinder.Bind<IUserCrystalsCollectResultData>().To<UserCrystalsCollectResultData>();

			// balance records
			injectionBinder.Bind<IBuildingUnlockData>().To<BuildingUnlockData>();
			injectionBinder.Bind<IUserUnlockBuilding>().To<UserUnlockBuilding>();
			injectionBinder.Bind<IProductCategory>().To<ProductCategory>();
			// BillingsItem gets its jIapManager, jServerCommunicator, jPlayerProfile and jDebug
			// only because it is created through this binding; a BillingsItem made with new has
			// them null.
			injectionBinder.Bind<IBillingsItem>().To<BillingsItem>();
			injectionBinder.Bind<IGiftCardItem>().To<GiftCardItem>();
			injectionBinder.Bind<IGiftCardItemList>().To<GiftCardItemList>();
			injectionBinder.Bind<IHintBalanceItem>().To<HintBalanceItem>();
			injectionBinder.Bind<IHint>().To<Hint>();
			injectionBinder.Bind<ISoftCurrencyBundle>().To<SoftCurrencyBundle>();

			// quests and achievements: conditions and awards
			injectionBinder.Bind<IQuest>().To<Quest>();
			injectionBinder.Bind<IUserAchievement>().To<UserAchievement>();
			// Every quest and achievement condition and award is built anew per record, so any
			// state held by one condition object belongs to that quest or achievement alone.
			injectionBinder.Bind<IQuestsCompletedCondition>().To<MQuestsCompletedCondition>();
			injectionBinder.Bind<IUserLevelAchivedCondition>().To<UserLevelAchivedCondition>();
			injectionBinder.Bind<IBuildingBuildCondition>().To<BuildingBuildCondition>();
			injectionBinder.Bind<IBuildBuildingsCondition>().To<BuildBuildingsCondition>();
			injectionBinder.Bind<IProductsProducedCondition>().To<ProductsProducedCondition>();
			injectionBinder.Bind<IBuildingUnlockedCondition>().To<MBuildingUnlockedCondition>();
			injectionBinder.Bind<IGoldGainedCondition>().To<MGoldGainedCondition>();
			injectionBinder.Bind<IPremiumGoldGainedCondition>().To<MPremiumGoldGainedCondition>();
			injectionBinder.Bind<IPopulationAchivedCondition>().To<PopulationAchivedCondition>();
			injectionBinder.Bind<IPopulationSatisfactionCondition>().To<MPopulationSatisfactionCondition>();
			injectionBinder.Bind<IBuildBuildingByTypeCondition>().To<BuildBuildingByTypeCondition>();
			injectionBinder.Bind<ICollectCoinsFormCommercialBuildingsCondition>().To<MCollectCoinsFromCommercialBuildingsCondition>();
			injectionBinder.Bind<IResearchCondition>().To<ResearchCondition>();
			injectionBinder.Bind<IAuctionSalesCondition>().To<AuctionSalesCondition>();
			injectionBinder.Bind<IAuctionPurchaseCondition>().To<AuctionPurchaseCondition>();
			injectionBinder.Bind<IAuctionSpendCoinsCondition>().To<AuctionSpendCoinsCondition>();
			injectionBinder.Bind<IAuctionGetCoinsCondition>().To<AuctionGetCoinsCondition>();
			injectionBinder.Bind<IInviteFriendsCondition>().To<InviteFriendsCondition>();
			injectionBinder.Bind<IAmountFriendsCondition>().To<AmountFriendsCondition>();
			injectionBinder.Bind<IUniqueProductsAmountProducedCondition>().To<MUniqueProductsAmountProducedCondition>();
			injectionBinder.Bind<IUnlockSectorForConstruction>().To<UnlockSectorForConstruction>();
			injectionBinder.Bind<ISectorsOpenedCondition>().To<MSectorsOpenedCondition>();
			injectionBinder.Bind<IProductsTotalProducedCondition>().To<MProductsTotalProducedCondition>();
			injectionBinder.Bind<ICertainSectorOpenedCondition>().To<MCertainSectorOpenedCondition>();
			injectionBinder.Bind<IOrderDeskCondition>().To<OrderDeskCondition>();
			injectionBinder.Bind<ICityRenamedCondition>().To<CityRenamedCondition>();
			injectionBinder.Bind<IRepairBuildingCondition>().To<RepairBuildingCondition>();
			injectionBinder.Bind<ICollectTaxesCondition>().To<CollectTaxesCondition>();
			injectionBinder.Bind<IOrderDeskConditionWitnSector>().To<OrderDeskConditionWitnSector>();
			injectionBinder.Bind<ICertainQuestDoneCondition>().To<CertainQuestDoneCondition>();
			injectionBinder.Bind<ILoginSocialNetworkCondition>().To<LoginSocialNetworkCondition>();
			injectionBinder.Bind<IUpgradePowerStationCondition>().To<UpgradePowerStationCondition>();
			injectionBinder.Bind<IWinBurgerGameCondition>().To<WinBurgerGameCondition>();
			injectionBinder.Bind<ICoverBuildingsWithAreaOfEffectCondition>().To<CoverBuildingsWithAreaOfEffectCondition>();
			injectionBinder.Bind<IUseCasinoFreeSpinCondition>().To<UseCasinoFreeSpinCondition>();
			injectionBinder.Bind<IConnectBuildingToRoadCondition>().To<ConnectBuildingToRoadCondition>();
			injectionBinder.Bind<IUnknownCondition>().To<UnknownCondition>();
			injectionBinder.Bind<ILevelUpAward>().To<LevelUpAward>();
			injectionBinder.Bind<ISoftCurrencyAward>().To<SoftCurrencyAward>();
			injectionBinder.Bind<IPremiumCurrencyAward>().To<PremiumCurrencyAward>();
			injectionBinder.Bind<IExperienceAward>().To<ExperienceAward>();
			injectionBinder.Bind<IGiveProductAward>().To<GiveProductAward>();
			injectionBinder.Bind<IGiveRandomProductAward>().To<GiveRandomProductAward>();
			injectionBinder.Bind<INanoGemsAward>().To<NanoGemsAward>();
			injectionBinder.Bind<ILaboratoryCrystalsAward>().To<LaboratoryCrystalsAward>();

			// orders, trade, notifications
			injectionBinder.Bind<IOrderDesk>().To<OrderDesk>();
			// Order desks, slots, trucks, lots and notifications are likewise per record, unlike
			// the IOrderDesks and ICityOrderDesk singletons bound with the player's models.
			injectionBinder.Bind<IOrderSlot>().To<OrderSlot>();
			injectionBinder.Bind<IAwardItem>().To<AwardItem>();
			injectionBinder.Bind<IProductRequirementItem>().To<ProductRequirementItem>();
			injectionBinder.Bind<IOrderTruck>().To<OrderTruck>();
			injectionBinder.Bind<IOrderTruckUnlockLevel>().To<OrderTruckUnlockLevel>();
			// TruckSlot is the alias at the top of the file, so this binds
			// AllaVex.GameLogic.CityOrderDesk.TruckSlot whatever other TruckSlot the imported
			// namespaces hold.
			injectionBinder.Bind<ITruckSlot>().To<TruckSlot>();
			injectionBinder.Bind<ILot>().To<Lot>();
			injectionBinder.Bind<IShopLots>().To<ShopLots>();
			injectionBinder.Bind<IGiftNotification>().To<GiftNotification>();
			injectionBinder.Bind<IHelpNotification>().To<HelpNotification>();
			injectionBinder.Bind<ISystemNotification>().To<SystemNotification>();
		}

		/// <summary>The hard tutorial, its actions (made for each step), the soft tutorial, the hints.</summary>
		private void BindTutorialAndHints()
		{
			// The tutorial and hint systems are one shared instance each, unlike the tutorial
			// actions bound below, so state kept in them lasts for the whole context.
			injectionBinder.Bind<IHardTutorial>().To<HardTutorial>().ToSingleton();
			injectionBinder.Bind<ISoftTutorial>().To<SoftTutorial>().ToSingleton();
			injectionBinder.Bind<IHintsSystem>().To<HintsSystem>().ToSingleton();

			// Reflection binds every concrete TutorialAction type of this assembly, so a new
			// action class needs no line here; abstract and open generic types are skipped because
			// they cannot be constructed.
			var actionTypes = typeof(AllaVexGameContext).Assembly.GetTypes()
				.Where(t => typeof(TutorialAction).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
			foreach (var actionType in actionTypes)
			{
				// No ToSingleton: each request for an action type builds a fresh instance with its
				// [Inject] members filled.
				injectionBinder.Bind(actionType);
			}

			// StartTutorialCommand (a new player): the hard tutorial's steps in StepType's order; each step command waits
			// until its view reports the player's action done (or skips a step already passed); then the tutorial ends
			commandBinder.Bind<StartTutorialSignal>()
				.To<StepCommandBuildRoadForCityHall>()
				.To<StepCommandMoveWarehouseToRoad>()
				.To<StepCommandBuildResidental>()
				.To<StepCommandFastFinishBuildResidental>()
				.To<StepCommandUpgradeResidentalWithProducts>()
				.To<StepCommandBuildSecondResidental>()
				.To<StepCommandFastFinishBuildSecondResidental>()
				.To<StepCommandCollectTaxes>()
				.To<StepCommandBuildHappinesBuilding>()
				.To<StepCommandFastFinishBuildHappinesBuilding>()
				.To<StepCommandChangeHappinessBuildingAoe>()
				.To<StepCommandCollectRewardsForFirstGoal>()
				.To<StepCommandBuildThirdResidental>()
				.To<StepCommandFastFinishBuildThirdResidental>()
				.To<StepCommandUpgradeThirdResidentalToFirstLevel>()
				.To<StepCommandUnlockHeavySector>()
				.To<StepCommandProduceIron>()
				.To<StepCommandCollectIron>()
				.To<StepCommandUpgradeSecondResidentalWithProducts>()
				.To<StepCommandUnlockSecondSlotInMine>()
				.To<StepCommandProduceTwoIron>()
				.To<StepCommandCollectTwoIron>()
				.To<StepCommandBuildMetalBarsFactory>()
				.To<StepCommandFastFinishBuildMetalBarsFactory>()
				.To<StepCommandChangeSolarPanelAoe>()
				.To<StepCommandStartProduceMetalBar>()
				.To<StepCommandCollectMetalbar>()
				.To<StepCommandUpgradeThirdResidental>()
				.To<StepCommandCongrats>()
				.To<StepCommandCongratsTwo>()
				.To<FinishTutorialCommand>()
				.InSequence();
		}

		/// <summary>The commands: the start sequence, the city map load sequence, and the commands they dispatch.</summary>
		private void BindCommands()
		{
			// The start sequence: each command reads what the one before loaded.
			commandBinder.Bind<StartInitApplicationSignal>()
				.To<InitDebugCommand>()
				.To<CommandAuthorize>()
				.To<CommandInitIapCommunicator>()
				.To<CommandLoadGameBalance>()
				.To<CommandLoadPlayerProfile>()
				.To<CommandStartLoadMapObjectPrefabs>()
				.To<LoadBusinessSectorMapCommand>()
				.To<LoadStartCityMapCommand>()
				.To<PrepareBusinessSectorsCommand>()
				.To<LoadPlayerBuildingsUnlockCommand>()
				.To<LoadUserQuestDataCommand>()
				.To<LoadUserAchievementsCommand>()
				.To<LoadUserCasinoCommand>()
				.To<LoadRestaurantConfigCommand>()
				.To<LoadOrderDesksCommand>()
				.To<LoadCityOrderDeskCommand>()
				.To<InitFoodSupplyBuildingsCommand>()
				.To<CommandLoadTerrains>()
				.To<CommandSetGlobalSettings>()
				.To<ShowStorylineCommand>()
				.To<StartTutorialCommand>()
				.To<FinishInitAppSequenceCommand>()
				.InSequence().Once();

			// A city map (the player's, or a friend's as a preview): the maps of its sectors, the city, the global map.
			commandBinder.Bind<SignalLoadCityMapSequence>()
				.To<LoadCityMapCommand>()
				.To<LoadGlobalCityMapCommand>()
				.To<InitUserCityCommand>()
				.To<InitCityMapCommand>()
				.To<InitGlobalCityMapCommand>()
				.To<FinishLoadMapCommand>()
				.InSequence();
			// The same six commands in the same order as SignalLoadCityMapSequence, kept as a
			// separate binding, so a change to one chain does not reach the other. Neither chain
			// is Once, so each dispatch reruns the whole chain, and InSequence makes each command
			// wait for the one before it to finish, including one that retains itself while it
			// loads.
			commandBinder.Bind<SignalLoadPreviewCityMap>()
				.To<LoadCityMapCommand>()
				.To<LoadGlobalCityMapCommand>()
				.To<InitUserCityCommand>()
				.To<InitCityMapCommand>()
				.To<InitGlobalCityMapCommand>()
				.To<FinishLoadMapCommand>()
				.InSequence();

			// InitUserCityCommand: the map objects' generator takes the models of the balance and the views of the bundles
			commandBinder.Bind<SignalInitMapObjectsGenerator>().To<CommandLoadBuildingsAssets>();

			// A plain binding with one command, neither InSequence nor Once: every dispatch of
			// SignalReloadApplication runs a new CommandReloadApplication, and every dispatch of
			// the next signal a new SelectUserCityToMoveCommand.
			commandBinder.Bind<SignalReloadApplication>().To<CommandReloadApplication>();
			commandBinder.Bind<OnSelectUserCityToMoveSignal>().To<SelectUserCityToMoveCommand>();
		}

		/// <summary>Each view to its mediator (created when the view awakes under the context).</summary>
		private void BindMediators()
		{
			// UI panels
			mediationBinder.Bind<LoaderPanelView>().To<LoaderPanelMediator>();
			// A mediator is made only for a view whose class is bound here; each awakening view
			// gets its own mediator instance, with its [Inject] members filled from the bindings
			// above, including the shared singletons.
			mediationBinder.Bind<BuildingsShopPanelView>().To<BuildingsShopPanelMediator>();
			mediationBinder.Bind<CasinoPanelView>().To<CasinoPanelMediator>();
			mediationBinder.Bind<ConstractConfirmPanelView>().To<ConstractConfirmPanelMediator>();
			mediationBinder.Bind<CreateWorldView>().To<CreateWorldMediator>();
			mediationBinder.Bind<SelectWorldView>().To<SelectWorldMediator>();
			mediationBinder.Bind<DailyBonusView>().To<DailyBonusViewMediator>();
			mediationBinder.Bind<FriendListPanelView>().To<FriendListPanelMediator>();
			mediationBinder.Bind<FriendVisitView>().To<FriendVisitViewMediator>();
			mediationBinder.Bind<LevelUpPanelView>().To<LevelUpPanelMediator>();
			mediationBinder.Bind<NanoGemsPopupView>().To<NanoGemsPopupMediator>();
			mediationBinder.Bind<QuestPanelView>().To<QuestPanelMediator>();
			mediationBinder.Bind<RestaurantPanelView>().To<RestaurantPanelMediator>();
			mediationBinder.Bind<SettingsPanelView>().To<SettingsPanelMediator>();
			mediationBinder.Bind<TradeView>().To<TradePanelMediator>();
			mediationBinder.Bind<CityOrderDeskPanelView>().To<CityOrderDeskPanelMediator>();

			// building panels
			mediationBinder.Bind<AgriculturalPanelView>().To<AgriculturalPanelMediator>();
			mediationBinder.Bind<CinemaPanelView>().To<CinemaPanelMediator>();
			mediationBinder.Bind<CityHallTaxesView>().To<CityHallTaxesMediator>();
			mediationBinder.Bind<DwellingPanelView>().To<DwellingPanelMediator>();
			mediationBinder.Bind<EnergyPanelView>().To<EnergyPanelMediator>();
			mediationBinder.Bind<EnergyLayoutPanelView>().To<EnergyLayoutPanelMediator>();
			mediationBinder.Bind<EntertaimentPanelView>().To<EntertainmentPanelMediator>();
			mediationBinder.Bind<EntertaimentAoeLayoutPanelView>().To<EntertaimentAoeLaoutPanelMediator>();
			mediationBinder.Bind<FactoryPanelView>().To<FactoryPanelMediator>();
			mediationBinder.Bind<FoodSupplyPanelView>().To<FoodSupplyPanelMediator>();
			mediationBinder.Bind<HQsView>().To<HeadQuarterPanelMediator>();
			mediationBinder.Bind<MinePanelView>().To<MinePanelMediator>();

			// world: camera, maps, map objects
			mediationBinder.Bind<CameraView>().To<CameraMediator>();
			mediationBinder.Bind<CityMapView>().To<CityMapMediator>();
			mediationBinder.Bind<GridDrawer>().To<GridDrawerMediator>();
			mediationBinder.Bind<PlainsControllerView>().To<PlainsControllerMediator>();
			// Each MapObjectView on the map gets its own MapObjectMediator when it awakes.
			mediationBinder.Bind<MapObjectView>().To<MapObjectMediator>();
			mediationBinder.Bind<ConstractAnimationView>().To<ConstractAnimationMediator>();
			mediationBinder.Bind<WorldSpaceCanvas>().To<WorldSpaceCanvasMediator>();
			// StorylineManagerView is mediated like the panels; the achievements panel below is
			// written with full names, and its namespace is not among the usings.
			mediationBinder.Bind<StorylineManagerView>().To<StorylineManagerMediator>();

			// quests and achievements: the achievements panel (the HUD's achievements button)
			mediationBinder.Bind<AllaVex.Engine.UI.Extensions.AchievementPanel.AchievementPanelView>().To<AllaVex.Engine.UI.Extensions.AchievementPanel.AchievementPanelMediator>();
		}
	}
}
