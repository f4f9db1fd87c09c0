using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AllaVex.Engine.BuildingSystem.CityCamera;
using AllaVex.Engine.BuildingSystem.GlobalCityMap;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.EnviromentMap;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Components;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.Crystals.Impl;
using AllaVex.GameLogic.TrafficSystem;
using AllaVex.GameLogic.TrafficSystem.Citizens;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using AllaVex.UI.Widgets.SpecialObject;
using AllaVex.Utils.Services;
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Restaurant;
using Assets.Scripts.Engine.UI.Views.Restaurant.Items;
using Assets.Scripts.Engine.UI.Views.Restaurant.Subviews;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup;
using Assets.Scripts.Engine.UI.Views.Bank.Tabs;
using Assets.Scripts.Engine.UI.Views.Trade;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.Engine.UI.Views.Trade.Tabs;
using AllaVex.GameLogic.FoodSupply;
using strange.extensions.injector.api;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace AllaVex
{
	/// <summary>
	/// The objects of the game's first scene that the start touches, as plain GameObjects under the root (no scene
	/// file exists): the UI manager with its containers, the popups, the loader panel, the camera, the sound manager,
	/// the ads, the map objects' look, the canvas over the map, the terrain, the global city's map and the managers of
	/// the map objects; the prefabs they clone lie in an inactive holder (assets: blank, no art). The scene's objects are
	/// made inactive, bound in the context, then activated: then they awake, and the views among them meet their
	/// mediators, as the scene's objects do when it loads. Serialized fields the scene would set are set here.
	/// </summary>
	public class AllaVexGameScene
	{
		/// <summary>The components the canvas's prefabs carry beside their own (those their scripts get).</summary>
		private static readonly Dictionary<Type, Type[]> CanvasPrefabParts = new Dictionary<Type, Type[]>
		{
			{ typeof(WorkInProgressEffect), new[] { typeof(Animator), typeof(MapObjectLooker) } },
			{ typeof(BuildingSatisfactionChangeEffect), new[] { typeof(ParticleSystemRenderer) } },
			{ typeof(SubSectorUnlockEffect), new[] { typeof(SubSectorLooker) } },
			{ typeof(BuildingStatesAttentionView), new[] { typeof(CanvasGroup), typeof(Image) } },
			{ typeof(SubSectorUI), new[] { typeof(MeshRenderer), typeof(TooltipSettings) } },
			{ typeof(NonPlayableBuildUI), new[] { typeof(NonPlayableBuildingLooker), typeof(TooltipSettings) } },
			{ typeof(HintOverObjectUI), new[] { typeof(MapObjectLooker), typeof(SubSectorLooker), typeof(TooltipSettings) } },
			{ typeof(AoeHiglightParticle), new[] { typeof(MapObjectLooker) } },
			{ typeof(MapObjectLooker), new[] { typeof(MeshFilter) } },
		};

		/// <summary>The view class each building's prefab carries, by the building's logic type (others: a plain view).</summary>
		private static readonly Dictionary<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes, Type> BuildingViews =
			new Dictionary<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes, Type>
		{
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Factory, typeof(FactoryMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Mine, typeof(MineMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Warehouse, typeof(WarehouseBuildingView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.CityHall, typeof(CityHallMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.DwellingHouse, typeof(DwellingMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.AgriculturalField, typeof(AgriculturalFieldView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.SupplyFood, typeof(FoodSupplyMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.PowerPlant, typeof(MPowerPlantMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.EntertainmentBuilding, typeof(EntertaimentMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Cinema, typeof(CinemaBuildingObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.OrderDesk, typeof(OrderDeskMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Laboratory, typeof(LaboratoryMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.CityOrderDesk, typeof(CityOrderDeskMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Museum, typeof(MuseumMapObjectView) },
			{ AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Quests, typeof(QuestsBuildingView) },
		};

		/// <summary>The panels left by a tap on the fade round them or the back key (auto-closing): those whose code has no close button.</summary>
		private static readonly HashSet<Type> AutoClosingPanels = new HashSet<Type>
		{
			typeof(AllaVex.Engine.UI.Views.SettingsPanel.SettingsPanelView), typeof(Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel.NanoGemsPanelView),
			typeof(Assets.Scripts.Engine.UI.Views.Warehouse.WarehouseView), typeof(AllaVex.Engine.UI.Extensions.QuestsBuildingPanel.QuestsBuildingPanelView),
			typeof(AllaVex.Engine.UI.Extensions.AchievementPanel.AchievementPanelView), typeof(AllaVex.Engine.UI.Views.FactoryPanelView.FactoryPanelView),
			typeof(AllaVex.GameLogic.MinePanel.MinePanelView), typeof(AllaVex.Engine.UI.Extensions.Agricultural.AgriculturalPanelView),
			typeof(Assets.Scripts.Engine.UI.Views.HQsView), typeof(AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel.CinemaPanelView),
			typeof(AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes.CityHallTaxesView), typeof(AllaVex.Engine.UI.Views.Casino.CasinoPanelView),
			typeof(TradeView), typeof(SaleSubView), typeof(Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel.CityOrderDeskPanelView),
			typeof(FoodSupplyPanelView), typeof(SoftTabView), typeof(HardTabView), typeof(AllaVex.Engine.UI.Extensions.FriendListPanel.FriendListPanelView),
			typeof(AllaVex.Engine.UI.Views.BuildingsShopPanel.BuildingsShopPanelView), typeof(Assets.Scripts.Engine.UI.Views.UpgradePanel.UpgradePanelView),
			typeof(AllaVex.GameLogic.Upgrade.UpgradeWithProductsPanelView), typeof(RepairBuildingPanel), typeof(RepairBuildingSoonPanel), typeof(RepairHQBuildingPanel),
			typeof(RestaurantPanelView), // its close button leaves a game, not the panel
		};

		private readonly GameObject _holder;
		private readonly GameObject _prefabs;

		public UIManager UIManager { get; }
		public PopupsManager PopupsManager { get; }
		/// <summary>
		/// The panels Activate hides once they have awoken, and the objects it switches off without
		/// Hide.
		/// </summary>
		private readonly List<UIPanelView> _awakeAtStart = new List<UIPanelView>();
		private readonly List<GameObject> _inactiveAtStart = new List<GameObject>();
		public LoaderPanelView LoaderPanel { get; }
		public CameraView Camera { get; }
		public SoundManager SoundManager { get; }
		public FyberWrapper AdsWrapper { get; }
		public UnityMapObjectsGenerator MapObjectsGenerator { get; }
		public MapObjectDependencies MapObjectDependencies { get; }
		public BuildingsPrefabManager BuildingsPrefabManager { get; }
		public RoutineRunner RoutineRunner { get; }
		public GlobalMapObjectViewSettings ViewSettings { get; }
		public WorldSpaceCanvas WorldSpaceCanvas { get; }
		public EnviromentMapController EnviromentMap { get; }
		public GlobalCityMapView GlobalCityMap { get; }
		public CityMapView TownMap { get; }
		public AllaVex.Engine.BuildingSystem.MapObjects.ConstractAnimations.ConstractAnimationsContainer ConstractAnimations { get; }
		public TrafficManager Traffic { get; }
		public Assets.Scripts.Engine.UI.Views.Hud.HudView Hud { get; }
		public TutorialViewSharedControls TutorialControls { get; }
		public BuildingsIconsManager BuildingsIcons { get; }

		public AllaVexGameScene(GameObject root)
		{
			// Made inactive before anything goes under it. A component added to an object that is
			// inactive in the hierarchy runs neither Awake nor OnEnable, so nothing here awakes
			// before Bind has filled the context. Activate turns the holder on.
			_holder = new GameObject("Scene");
			_holder.SetActive(false);
			_holder.transform.SetParent(root.transform, false);

			// the prefabs the scene's objects clone: assets, not in the scene (they never awake; their clones do)
			_prefabs = new GameObject("Prefabs");
			// Stays inactive for good, so the prefabs' own components never awake. Objects moved
			// here keep their own active flag, which their clones copy.
			_prefabs.SetActive(false);
			_prefabs.transform.SetParent(root.transform, false);

			// UI: the manager of the panels, the popups, the loader panel (its clouds answer ShowPreloaderSignal)
			var ui = Child("UI", _holder);
			UIManager = Child("UIManager", ui).AddComponent<UIManager>();
			var hidden = Child("HiddenPanels", UIManager.gameObject);
			var visible = Child("VisiblePanels", UIManager.gameObject);
			var fade = Child("FadeBackground", UIManager.gameObject).AddComponent<FadeOuterUIButton>();
			SetField(fade, "_gradientFadeImage", fade.gameObject.AddComponent<Image>());
			fade.gameObject.SetActive(false);
			SetField(UIManager, "_hiddenPanelsContainer", hidden.transform);
			SetField(UIManager, "_visiblePanelsContainer", visible.transform);
			SetField(UIManager, "_fadeBackgroundButton", fade);
			SetField(UIManager, "_overlayCanvas", Child("OverlayCanvas", ui));

			PopupsManager = Child("Popups", ui).AddComponent<PopupsManager>();
			var popup = Child("Popup", hidden);
			popup.SetActive(false);
			var popupView = popup.AddComponent<PopupView>();
			FillReferences(popupView, 1);
			// its ok and cancel buttons (a server's error shows the first alone)
			popupView.transform.Find("OkButton").gameObject.AddComponent<Button>().onClick.AddListener(popupView.OnConfirmPressed);
			popupView.transform.Find("CancelButton").gameObject.AddComponent<Button>().onClick.AddListener(popupView.OnCancelPressed);
			var popups = new List<BasePopupView> { popupView };
			// The list is stored by reference: every popups.Add below lands in the manager's list.
			SetField(PopupsManager, "_popupList", popups);
			// the confirm popup (the restaurant's leave asks it): its confirm and cancel buttons
			var confirmPopup = Panel<ConfirmPopupView>("ConfirmPopup", hidden);
			confirmPopup.transform.Find("_confirmButton").gameObject.AddComponent<Button>().onClick.AddListener(confirmPopup.OnConfirmClick);
			confirmPopup.transform.Find("_cancelButton").gameObject.AddComponent<Button>().onClick.AddListener(confirmPopup.OnCancelClick);
			popups.Add(confirmPopup);

			// UI panels: the nano gems popup (the UI manager shows it when gems drop)
			Panel<NanoGemsPopupView>("NanoGemsPopup", hidden);

			// the HUD, inactive: shown when the start has ended (its Awake and Show read the loaded player); its tooltips lie
			// under it. The animator of its counters awakes with the scene (it listens from the start's end) and hands the
			// profile's changes to the HUD.
			var hud = Child("Hud", hidden);
			hud.SetActive(false);
			Hud = hud.AddComponent<Assets.Scripts.Engine.UI.Views.Hud.HudView>();
			SetField(Hud, "_hudHappinessTooltip", Child("_hudHappinessTooltip", hud).AddComponent<Assets.Scripts.Engine.UI.Views.Hud.HudTooltipSatisfaction>());
			SetField(Hud, "_hudPopulationTooltip", Child("_hudPopulationTooltip", hud).AddComponent<Assets.Scripts.Engine.UI.Views.Hud.HudTooltipPopulation>());
			FillReferences(Hud, 2);
			// the city's state on the HUD: the electricity tooltip (no code of the build shows it); the happiness tooltip's scale (a column);
			// the population tooltip's collect button, a UI rect (a touch outside it hides the tooltip)
			Child("HudTooltipElecticity", hud).AddComponent<Assets.Scripts.Engine.UI.Views.Hud.HudTooltipElecticity>();
			// The HUD is inactive; without true, nothing under it would be found.
			var happinessTooltip = hud.GetComponentInChildren<Assets.Scripts.Engine.UI.Views.Hud.HudTooltipSatisfaction>(true);
			var happyColumn = Child("HappyColumn", happinessTooltip.gameObject).AddComponent<AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes.HappyColumn>();
			FillReferences(happyColumn, 1);
			SetField(happinessTooltip, "_happinessColumns", new List<AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes.HappyColumn> { happyColumn });
			var populationTooltip = hud.GetComponentInChildren<Assets.Scripts.Engine.UI.Views.Hud.HudTooltipPopulation>(true);
			var collectTaxes = Child("_collectButton", populationTooltip.gameObject);
			collectTaxes.AddComponent<RectTransform>();
			SetField(populationTooltip, "_collectButton", collectTaxes.AddComponent<Button>());
			collectTaxes.GetComponent<Button>().onClick.AddListener(populationTooltip.OnCollectButtonClick);
			// This includes the HudView on the HUD's own object. Refilling it keeps the fields
			// already set, and it was already inactive.
			foreach (var tooltip in hud.GetComponentsInChildren<UIPanelView>(true))
			{
				FillReferences(tooltip, 2);
				tooltip.gameObject.SetActive(false);
			}
			// true again: the counters lie under the inactive HUD.
			foreach (var counter in Hud.GetComponentsInChildren<TextCounterEffect>(true))
			{
				SetField(counter, "_label", counter.gameObject.AddComponent<TextMeshProUGUI>()); // the label a counter writes
			}
			var hudCounters = Child("HudCounters", ui).AddComponent<Assets.Scripts.Engine.UI.Views.Hud.HudCountersAnimationView>();
			SetField(hudCounters, "_hudPanelView", Hud);
			// the flights over the UI to the HUD's counters, and of the spent products from the warehouse's (their prefab: a picture, an
			// amount): a counter counts once its flight lands
			var flights = Child("HudFlyingObjects", ui).AddComponent<Assets.Scripts.Engine.UI.Views.Hud.HudFlyingObjectsView>();
			var flying = Child("FlyingObject", _prefabs);
			flying.AddComponent<RectTransform>();
			flying.AddComponent<Image>();
			Child("Amount", flying).AddComponent<TextMeshProUGUI>();
			SetField(flights, "_flyingObjectPrefab", flying.AddComponent<CanvasObjectFlyEffect>());
			// Citizens and Workers share the population counter. Field reads the HUD's parts that
			// FillReferences made above, so this must follow it.
			SetField(flights, "_destinations", new[]
			{
				(FlyDestinationType.SoftCoins, "_softAmountCurrency"), (FlyDestinationType.PremiumCoins, "_hardAmountCurrency"),
				(FlyDestinationType.NanoGems, "_nanoGemsAmount"), (FlyDestinationType.Warehouse, "_warehouseCounter"),
				(FlyDestinationType.Citizens, "_populationAmount"), (FlyDestinationType.Workers, "_populationAmount"),
				(FlyDestinationType.Experience, "_playerExpProgressBar")
			}.Select(d => new Assets.Scripts.Engine.UI.Views.Hud.HudFlyingObjectsView.FlyDestination { FlyDestinationType = d.Item1, Counter = Field<Component>(Hud, d.Item2).transform }).ToList());
			// the HUD's road and town build buttons (their clicks as the prefab wires them): the road container, the road
			// mode, the buildings shop on the town
			Hud.ButtonRoad.onClick.AddListener(Hud.OnRoadButtonClick);
			Hud.ButtonRoadAdd.onClick.AddListener(Hud.OnBuildRoadButtonClick);
			// The sector enum is cast to the int id the handler takes.
			Hud.ButtonCity.onClick.AddListener(() => Hud.OnBuildButtonClick((int)BusinessSectorsTypes.Town));
			// the hint panel on the HUD (the phone): it awakes with the scene and listens for the hints launched; its phone
			// (the hint's button) picks the call up, its go-to button leads the hint's tutorial view on
			var hintPanel = Child("HintPanel", ui).AddComponent<HintPanelView>();
			hintPanel.ViewHud = Hud;
			FillReferences(hintPanel, 2);
			Field<GameObject>(hintPanel, "_buttonHint").AddComponent<Button>().onClick.AddListener(hintPanel.OnPhoneButtonClicked);
			Field<Button>(hintPanel, "_goToButton").onClick.AddListener(hintPanel.OnGoToClicked);
			// the buildings shop (the HUD's build buttons show it on a sector, a hint's go-to picks its tab): the town's
			// category tabs (a toggle and its notification each); the icons of its items come from the icons manager
			var shop = Panel<AllaVex.Engine.UI.Views.BuildingsShopPanel.BuildingsShopPanelView>("BuildingsShopPanel", hidden);
			// Find works because FillReferences named each child after its field. A renamed field
			// makes Find return null and this line throw.
			var shopItem = shop.transform.Find("_buildingItemPrefab");
			shopItem.SetParent(_prefabs.transform, false); // its items' prefab: an asset (its tabs, price button and their parts)
			foreach (var part in shopItem.GetComponentsInChildren<MonoBehaviour>(true))
			{
				FillReferences(part, 1);
			}
			shopItem.gameObject.AddComponent<RectTransform>();
			var shopScroll = shop.transform.Find("_scroll").GetComponent<ScrollRect>(); // the items' row, scrolled to an item
			shopScroll.viewport = Child("Viewport", shopScroll.gameObject).AddComponent<RectTransform>();
			SetField(shopItem.GetComponent<AllaVex.Engine.UI.Extensions.BuildingsShopPanel.BuildingItem>(), "_grayscaleMaterial", new Material(Shader.Find("Standard")));
			// each sector's category tabs (a toggle and its notification each): the town's, the heavy industry's (the power plant
			// is bought on its energy tab, which the electricity hint opens, the mine on its factories' tab, the metal bars factory
			// on its metal tab), the farm's (the HUD's farm button shows its crops)
			shop.SectorDependencieses = new List<AllaVex.Engine.UI.Views.BuildingsShopPanel.BuildingsShopPanelView.SectorDependencies>();
			// Each sector gets its own toggles. Energy appears under both Town and HeavyIndustry,
			// as two separate tabs.
			foreach (var (sector, categories) in new[]
			{
				(BusinessSectorsTypes.Town, new[] { BuildingsCategories.Residential, BuildingsCategories.Energy, BuildingsCategories.Entertaiment }),
				(BusinessSectorsTypes.HeavyIndustry, new[] { BuildingsCategories.Energy, BuildingsCategories.Factories, BuildingsCategories.Stone, BuildingsCategories.Metal, BuildingsCategories.Vehicle }),
				(BusinessSectorsTypes.Farm, new[] { BuildingsCategories.Crops, BuildingsCategories.Animals })
			})
			{
				// The enum's name plus "Tabs", e.g. "TownTabs".
				var tabs = Child(sector + "Tabs", shop.gameObject).AddComponent<AllaVex.Engine.UI.Views.BuildingsShopPanel.BuildingsFilter>();
				tabs.Filters = new List<AllaVex.Engine.UI.Views.BuildingsShopPanel.BuildingsFilter.Filter>();
				var tabsGroup = tabs.gameObject.AddComponent<ToggleGroup>(); // one tab on at a time
				foreach (var category in categories)
				{
					var tab = Child(category.ToString(), tabs.gameObject);
					var notification = Child("Notification", tab).AddComponent<Assets.Scripts.Engine.UI.Views.Hud.HudNotificationButton>();
					FillReferences(notification, 1);
					var toggle = tab.AddComponent<Toggle>();
					toggle.group = tabsGroup;
					tabs.Filters.Add(new AllaVex.Engine.UI.Views.BuildingsShopPanel.BuildingsFilter.Filter
					{
						BuildingsCategory = category, Toggle = toggle, Notification = notification
					});
				}
				shop.SectorDependencieses.Add(new AllaVex.Engine.UI.Views.BuildingsShopPanel.BuildingsShopPanelView.SectorDependencies
				{
					SectorType = sector, CategoriesFilter = tabs
				});
			}
			BuildingsIcons = Child("BuildingsIconsManager", ui).AddComponent<BuildingsIconsManager>();

			// the tooltips (a message's, a product's): the manager listens from the start; its tooltips (UI rects) are
			// inactive until one is asked for
			var tooltipsManager = Child("Tooltips", ui).AddComponent<Assets.Scripts.Engine.UI.Views.Tooltips.TooltipsManager>();
			FillReferences(tooltipsManager, 2);
			var specialItems = tooltipsManager.GetComponentInChildren<Assets.Scripts.Engine.UI.Views.Tooltips.SpecialItemsTooltip>(true);
			Child("GoToButton", specialItems.gameObject).AddComponent<Button>().onClick.AddListener(specialItems.OnGoToButtonClick); // leads to where the item is had
			Field<Button>(specialItems, "_buyButton").onClick.AddListener(specialItems.OnBuyButtonClick); // the item missing: the products' popup
			foreach (Transform tooltip in tooltipsManager.transform)
			{
				tooltip.gameObject.AddComponent<RectTransform>();
				// The manager's direct children only, each made by FillReferences from one of its
				// fields.
				tooltip.gameObject.SetActive(false);
			}

			// trade, casino, bank: their popups (each its own object); the cinema's and the casino's panels
			// (these read injected parts when PopupsManager initializes them before showing: they awake with the scene, then hide)
			var buyPopup = Panel<BuyPopupView>("BuyPopup", hidden);
			_awakeAtStart.Add(buyPopup);
			var notEnoughMoney = Panel<NotEnoughMoneyPopupView>("NotEnoughMoneyPopup", hidden);
			_awakeAtStart.Add(notEnoughMoney);
			// the popup of the money too few: its get-more button leads to the bank, its close button closes it
			Child("GetMoreButton", notEnoughMoney.gameObject).AddComponent<Button>().onClick.AddListener(notEnoughMoney.OnGetMoreButtonClick);
			Child("CloseButton", notEnoughMoney.gameObject).AddComponent<Button>().onClick.AddListener(notEnoughMoney.Hide);
			_awakeAtStart.Add(Panel<CasinoRewardPopupView>("CasinoRewardPopup", hidden));
			// This loop casts every entry to BasePopupView, so it must run while the list holds
			// only the three popups above. Every other panel joins the list after it.
			foreach (var awake in _awakeAtStart)
			{
				awake.gameObject.SetActive(true);
				popups.Add((BasePopupView)awake);
			}
			// Activated only after the popups' loop, which would otherwise cast it.
			shop.gameObject.SetActive(true); // its mediator shows it on the HUD's build buttons: it awakes with the scene, then hides
			_awakeAtStart.Add(shop);
			var levelUp = Panel<AllaVex.Engine.UI.Views.LevelUpPanel.LevelUpPanelView>("LevelUpPanel", hidden);
			levelUp.gameObject.SetActive(true); // its mediator listens for the level-up: it awakes with the scene, then hides
			_awakeAtStart.Add(levelUp);
			var cinemaPanel = Panel<AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel.CinemaPanelView>("CinemaPanel", hidden);
			cinemaPanel.gameObject.SetActive(true); // its Show reads the injected tutorial before it activates: it awakes with the scene
			cinemaPanel.BottomButton.onClick.AddListener(cinemaPanel.OnVideoButtonPress); // its video (then claim) button
			_awakeAtStart.Add(cinemaPanel);
			// the friends list: its mediator listens for SignalShowFriendListPanel, so it awakes with the scene, then hides. Its
			// sign-in body's login button, its invite button; its items (their prefab: an asset) under its container, each
			// with its gift button (in its gift part), its help button (in its ask-for-help part) and its visit button
			var friendList = Panel<AllaVex.Engine.UI.Extensions.FriendListPanel.FriendListPanelView>("FriendListPanel", hidden);
			Child("LoginButton", Field<GameObject>(friendList, "_facebookLoginBody")).AddComponent<Button>().onClick.AddListener(friendList.OnAuthorizeButtonClick);
			Field<GameObject>(friendList, "_inviteFriendButton").AddComponent<Button>().onClick.AddListener(friendList.OnInviteButtonClick);
			var friendItem = Field<AllaVex.Engine.UI.Extensions.FriendListPanel.FriendItem>(friendList, "_friendItemPrefab");
			friendItem.transform.SetParent(_prefabs.transform, false);
			// The first ItemContainer under the panel clones its items into its own transform.
			friendList.GetComponentInChildren<ItemContainer>(true).Container = friendList.GetComponentInChildren<ItemContainer>(true).transform;
			var friendGift = Field<Button>(friendItem, "_giftButton");
			friendGift.transform.SetParent(Field<GameObject>(friendItem, "_gift").transform, false);
			friendGift.onClick.AddListener(friendItem.OnGiftClick);
			var friendHelp = Field<Button>(friendItem, "_helpButton");
			friendHelp.transform.SetParent(Field<GameObject>(friendItem, "_askForHelp").transform, false);
			friendHelp.onClick.AddListener(friendItem.OnHelpClick);
			Child("VisitButton", friendItem.gameObject).AddComponent<Button>().onClick.AddListener(friendItem.VisitFriendCity);
			friendList.gameObject.SetActive(true);
			_awakeAtStart.Add(friendList);
			// friends' visits, the world choice, the game's exit and rate-us, the indicators. The friend visit panel:
			// its mediator shows it when a friend's city has loaded, so it awakes with the scene, then hides; its back button
			// leads home, its arrows scroll the friends (their items' prefab: an asset). The world choice panels: their
			// mediators listen for their signals. The back key's view shows the exit popup, the rate-us controller the rate-us
			// popup at its level. The plains of the sectors (the one of the map shown is active). The indicators fly the
			// citizens and the experience of a finished building to the HUD.
			var friendVisit = Panel<Assets.Scripts.Engine.UI.Views.FriendVisit.FriendVisitView>("FriendVisitPanel", hidden);
			var visitItem = Field<FriendVisitItem>(friendVisit, "_friendItemPrefab");
			visitItem.transform.SetParent(_prefabs.transform, false);
			friendVisit.GetComponentInChildren<ItemContainer>(true).Container = friendVisit.GetComponentInChildren<ItemContainer>(true).transform;
			Field<Button>(visitItem, "_giftButton").onClick.AddListener(visitItem.OnGiftClick); // an item's gift and visit buttons, the invite button
			Child("VisitButton", visitItem.gameObject).AddComponent<Button>().onClick.AddListener(visitItem.VisitFriendCity);
			Child("InviteButton", friendVisit.gameObject).AddComponent<Button>().onClick.AddListener(friendVisit.OnInviteButtonClick);
			Child("BackButton", friendVisit.gameObject).AddComponent<Button>().onClick.AddListener(friendVisit.OnBackToHomeClick);
			friendVisit.transform.Find("_leftArrow").GetComponent<Button>().onClick.AddListener(friendVisit.LeftArrowClick);
			friendVisit.transform.Find("_rightArrow").GetComponent<Button>().onClick.AddListener(friendVisit.RightArrowClick);
			// the world choice panels' buttons: a new world or keep the current one; the current world or the other one
			var createWorld = Panel<AllaVex.Engine.UI.Extensions.Authorize.CreateWorldView>("CreateWorldPanel", hidden);
			Child("NewWorldButton", createWorld.gameObject).AddComponent<Button>().onClick.AddListener(createWorld.OnNewWorldButtonClick);
			Child("KeepCurrentButton", createWorld.gameObject).AddComponent<Button>().onClick.AddListener(createWorld.KeepCurrentButtonClick);
			var selectWorld = Panel<AllaVex.Engine.UI.Extensions.Authorize.SelectWorldView>("SelectWorldPanel", hidden);
			Child("CurrentWorldButton", selectWorld.gameObject).AddComponent<Button>().onClick.AddListener(selectWorld.OnCurrentWorldButtonClick);
			Child("AnotherWorldButton", selectWorld.gameObject).AddComponent<Button>().onClick.AddListener(selectWorld.OnAnotherWorldButtonClick);
			foreach (var panel in new UIPanelView[] { friendVisit, createWorld, selectWorld })
			{
				panel.gameObject.SetActive(true);
				_awakeAtStart.Add(panel);
			}
			var exitPopup = Panel<GameExitPopupView>("GameExitPopup", hidden);
			exitPopup.transform.Find("OkButton").gameObject.AddComponent<Button>().onClick.AddListener(exitPopup.OnConfirmPressed);
			exitPopup.transform.Find("CancelButton").gameObject.AddComponent<Button>().onClick.AddListener(exitPopup.OnCancelPressed);
			var rateUsPopup = Panel<RateUsPopupView>("RateUsPopup", hidden);
			Child("RateButton", rateUsPopup.gameObject).AddComponent<Button>().onClick.AddListener(rateUsPopup.OnRateClick);
			Child("LaterButton", rateUsPopup.gameObject).AddComponent<Button>().onClick.AddListener(rateUsPopup.OnLaterClick);
			popups.Add(exitPopup);
			popups.Add(rateUsPopup);
			Child("BackButton", ui).AddComponent<BackButtonView>();
			Child("RateUsController", ui).AddComponent<RateUsController>();
			var plains = Child("Plains", _holder).AddComponent<PlainsControllerView>();
			plains.PlainsList = new List<PlainItem>();
			foreach (var sector in new[] { BusinessSectorsTypes.Town, BusinessSectorsTypes.HeavyIndustry, BusinessSectorsTypes.Farm })
			{
				var plain = Child("Plain" + sector, plains.gameObject).AddComponent<PlainItem>();
				plain.BindedBusinessSectorID = (int)sector;
				plains.PlainsList.Add(plain);
			}
			Child("CitizensIndicator", ui).AddComponent<CitizensIndicator>();
			Child("ExperienceIndicator", ui).AddComponent<ExperienceIndicator>();
			// the nano gems panel (the HUD's gems button opens it, see Bind): the countries' list and the gift cards (their
			// prefabs: assets); a card's collect button asks for the gift's name and e-mail in the gift confirmation popup,
			// whose confirm and cancel buttons buy the card or close it
			var gemsPanel = Panel<Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel.NanoGemsPanelView>("NanoGemsPanel", hidden);
			// Every container of the gems panel clones into itself.
			foreach (var container in gemsPanel.GetComponentsInChildren<ItemContainer>(true))
			{
				container.Container = container.transform;
			}
			var giftCard = gemsPanel.transform.Find("_cardItemPrefab").GetComponent<Assets.Scripts.Engine.UI.Views.Bank.GiftCardItemView>();
			giftCard.transform.SetParent(_prefabs.transform, false);
			giftCard.transform.Find("_collectButton").gameObject.AddComponent<Button>().onClick.AddListener(giftCard.OnPurchaseHandle);
			var country = gemsPanel.GetComponentInChildren<DropDownListItem>(true);
			country.transform.SetParent(_prefabs.transform, false);
			FillReferences(country, 1);
			country.gameObject.AddComponent<Button>().onClick.AddListener(country.OnSelectThisItem);
			// the countries' list drops (and closes) on its own press; an area over the panel, a button while the list is
			// dropped, closes it on a tap outside the list
			var countries = gemsPanel.GetComponentInChildren<DropDownList>(true);
			countries.gameObject.AddComponent<Button>().onClick.AddListener(countries.OnButtonDropClick);
			var outside = Child("HideDropDownListArea", gemsPanel.gameObject);
			outside.AddComponent<Image>();
			outside.AddComponent<Button>();
			var hideCountries = outside.AddComponent<HideDropDownListArea>();
			SetField(hideCountries, "_targetDropDownList", countries);
			outside.GetComponent<Button>().onClick.AddListener(hideCountries.OnTapThisArea);
			var giftConfirmation = gemsPanel.GetComponentInChildren<Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel.GiftConfirmationPopUp>(true);
			giftConfirmation.transform.Find("_confirmButton").GetComponent<Button>().onClick.AddListener(giftConfirmation.OnConfirmButtonClick);
			Child("CancelButton", giftConfirmation.gameObject).AddComponent<Button>().onClick.AddListener(giftConfirmation.OnCancelButtonClick);
			giftConfirmation.gameObject.SetActive(false);
			// the city's settings panel (with its rename panel): its mediator listens for SignalShowSettingsPanel and renames the
			// city: it awakes with the scene, then hides
			var settingsPanel = Panel<AllaVex.Engine.UI.Views.SettingsPanel.SettingsPanelView>("SettingsPanel", hidden);
			foreach (var button in new[] { "_gameButtonEnabled", "_gameButtonDisabled", "_socialButtonEnabled", "_socialButtonDisabled" })
			{
				// The four sign-in buttons exist through FillReferences; each gets its label here.
				Child("Label", settingsPanel.transform.Find(button).gameObject).AddComponent<TextMeshProUGUI>(); // the sign-in buttons' labels
			}
			// its rename button shows the rename panel (hidden until then), whose OK renames the city; its help button the FAQs
			Child("ChangeCityNameButton", settingsPanel.gameObject).AddComponent<Button>().onClick.AddListener(settingsPanel.OnChangeCityNameButtonClick);
			Child("HelpButton", settingsPanel.gameObject).AddComponent<Button>().onClick.AddListener(settingsPanel.OnHeplButtonClick);
			var renameCity = settingsPanel.GetComponentInChildren<AllaVex.Engine.UI.Views.SettingsPanel.RenameCityPanelView>(true);
			renameCity.OkButton.onClick.AddListener(renameCity.OnOkButtonClick);
			Child("CancelButton", renameCity.gameObject).AddComponent<Button>().onClick.AddListener(renameCity.OnCancelClick);
			renameCity.gameObject.SetActive(false);
			// its sign-in buttons: the social network's (Facebook) and the game service's
			Field<Button>(settingsPanel, "_socialButton").onClick.AddListener(settingsPanel.OnSocialNetworkButtonClick);
			Field<Button>(settingsPanel, "_gameButton").onClick.AddListener(settingsPanel.OnSocialGameButtonClick);
			settingsPanel.gameObject.SetActive(true);
			_awakeAtStart.Add(settingsPanel);
			// the repair panel of a locked building: Init reads injected parts before Show: it awakes with the scene, then hides
			var repairPanel = Panel<RepairBuildingPanel>("RepairBuildingPanel", hidden);
			repairPanel.gameObject.SetActive(true);
			_awakeAtStart.Add(repairPanel);
			var casinoPanel = Panel<AllaVex.Engine.UI.Views.Casino.CasinoPanelView>("CasinoPanel", hidden);
			var wheelItems = new List<Image>();
			for (var i = 0; i < 8; i++)
			{
				wheelItems.Add(Child("Item" + i, casinoPanel.gameObject).AddComponent<Image>());
			}
			SetField(casinoPanel, "_items", wheelItems);
			SetField(casinoPanel, "_spinStartingCurve", new AnimationCurve());
			SetField(casinoPanel, "_spinStoppingCurve", new AnimationCurve());
			// RestaurantPanel leaves the panel active, so it awakes at Activate and is then
			// switched off without Hide.
			_inactiveAtStart.Add(RestaurantPanel(hidden).gameObject); // hidden without its hide (whose reset reads the restaurant config, loaded at start)
			OrdersTradeAndBank(hidden, popups); // the order desks', the food supply's, the trade's and the bank's screens
			// the confirm panel of building and road mode (the hard tutorial's steps lead the player to its build button, the
			// one the tutorial's shared controls point at)
			var constractConfirm = Panel<AllaVex.Engine.UI.Views.ConstractConfirmPanel.ConstractConfirmPanelView>("ConstractConfirmPanel", hidden);
			constractConfirm.gameObject.SetActive(true); // its mediator follows building mode: it awakes with the scene, then hides
			_awakeAtStart.Add(constractConfirm);
			constractConfirm.BuildButton.onClick.AddListener(constractConfirm.OnOkButtonClick);
			Child("CancelButton", constractConfirm.gameObject).AddComponent<Button>().onClick.AddListener(constractConfirm.OnCancelButtonClick);
			// the city's state screens: the city hall's taxes, the sub-sector unlock popup, the power plants' and the entertainment
			// buildings' panels with their area layouts, the HQs' panel. Their mediators hear the taps on the buildings (or
			// the layouts' show signals) from the start: they awake with the scene, then hide
			var cityHall = Panel<AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes.CityHallTaxesView>("CityHallTaxesPanel", hidden);
			SetField(cityHall, "_happinessColumns", new List<AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes.HappyColumn> { Child("HappyColumn", cityHall.gameObject).AddComponent<AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes.HappyColumn>() });
			cityHall.CollectButton.onClick.AddListener(cityHall.OnCollectButtonClick);
			cityHall.transform.Find("_upgradeButton").GetComponent<Button>().onClick.AddListener(cityHall.OnUpgradeButtonClick);
			var unlockArea = Panel<UnlockAreaPopupView>("UnlockAreaPopup", hidden);
			unlockArea.transform.Find("_prefab").SetParent(_prefabs.transform, false); // its product items' prefab: an asset
			unlockArea.ConfirmButton.onClick.AddListener(unlockArea.Buy);
			Child("CloseButton", unlockArea.gameObject).AddComponent<Button>().onClick.AddListener(unlockArea.HideUnlockAreaPopupPanel);
			popups.Add(unlockArea);
			var energyPanel = Panel<EnergyPanelView>("EnergyPanel", hidden);
			energyPanel.gameObject.AddComponent<RectTransform>(); // placed over the plant on the screen
			Child("ExitButton", energyPanel.gameObject).AddComponent<Button>().onClick.AddListener(energyPanel.OnExitPressed);
			var energyLayout = Panel<AllaVex.Engine.UI.Views.Energy.EnergyLayoutPanelView>("EnergyLayoutPanel", hidden);
			var funPanel = Panel<EntertaimentPanelView>("EntertaimentPanel", hidden);
			funPanel.gameObject.AddComponent<RectTransform>(); // placed over the building on the screen
			Child("ExitButton", funPanel.gameObject).AddComponent<Button>().onClick.AddListener(funPanel.OnExitPressed);
			var funLayout = Panel<AllaVex.Engine.UI.Views.Entertaiment.EntertaimentAoeLayoutPanelView>("EntertaimentAoeLayoutPanel", hidden);
			// The food supply panel is made in OrdersTradeAndBank, so this line must follow that
			// call. The true lets it be found while inactive.
			var foodLayout = hidden.GetComponentInChildren<FoodSupplyPanelView>(true).SupplyFoodAoeLayoutPanelView; // the station's panel's part
			foreach (var (layoutPanel, changed) in new (strange.extensions.mediation.impl.View, UnityEngine.Events.UnityAction<bool>)[]
			         { (energyLayout, energyLayout.OnToggleChanged), (funLayout, funLayout.OnToggleChanged), (foodLayout, foodLayout.OnToggleChanged) })
			{
				// a toggle of each layout of the area (one on at a time); a change switches the building's layout
				var group = layoutPanel.gameObject.AddComponent<ToggleGroup>();
				var toggles = new List<AllaVex.Engine.UI.Views.Energy.AoeToggle>();
				// One toggle per AoeLayout value, all in one group. Each change calls the panel's
				// handler with the toggle's new state.
				foreach (AllaVex.GameLogic.BuildingSystem.MapObjects.AoeLayout layout in Enum.GetValues(typeof(AllaVex.GameLogic.BuildingSystem.MapObjects.AoeLayout)))
				{
					var toggle = Child(layout.ToString(), layoutPanel.gameObject).AddComponent<Toggle>();
					toggle.group = group;
					toggle.onValueChanged.AddListener(changed);
					toggles.Add(new AllaVex.Engine.UI.Views.Energy.AoeToggle { Layout = layout, Toggle = toggle });
				}
				SetField(layoutPanel, "_aoeToggles", toggles);
			}
			var hqs = Panel<Assets.Scripts.Engine.UI.Views.HQsView>("HQsPanel", hidden);
			var hqItem = hqs.transform.Find("_buildingItemPrefab").GetComponent<ProductionBuildingItem>();
			hqItem.transform.SetParent(_prefabs.transform, false); // its items' prefab (a building's production slots): an asset
			var hqSlot = hqItem.transform.Find("_slotItemPrefab").GetComponent<SlotItem>();
			hqSlot.transform.SetParent(_prefabs.transform, false);
			FillReferences(hqSlot, 2);
			// a building's item is selected by its press on its background (its slots shown, in their container); a producing slot's skip button
			Field<Image>(hqItem, "_buildingBackground").gameObject.AddComponent<Button>().onClick.AddListener(hqItem.OnBackgroundClick);
			var hqSlots = Field<ItemContainer>(hqItem, "_slotItemContainer");
			// The slots' container clones into itself.
			hqSlots.Container = hqSlots.transform;
			Child("SkipButton", Field<GameObject>(hqSlot, "_producingProductView")).AddComponent<Button>().onClick.AddListener(hqSlot.OnSkipButtonClick);
			// One 1×1 sprite shared by the three fields.
			var blankSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
			SetField(hqItem, "_activeBuildingBackground", blankSprite);
			SetField(hqItem, "_unactiveBuildingBackground", blankSprite);
			SetField(hqs, "_experienceIcon", blankSprite);
			hqs.transform.Find("_leftArrow").GetComponent<Button>().onClick.AddListener(hqs.LeftArrowClick);
			hqs.transform.Find("_rightArrow").GetComponent<Button>().onClick.AddListener(hqs.RightArrowClick);
			// its buttons of a sector not loaded (visit it) and of one without factories (the buildings shop)
			hqs.transform.Find("_visitSector").gameObject.AddComponent<Button>().onClick.AddListener(hqs.OnVisitSectorButtonClick);
			hqs.transform.Find("_buildFactory").gameObject.AddComponent<Button>().onClick.AddListener(hqs.OnGoToBuildingShopClick);
			var sectorsFilter = hqs.transform.Find("_sectorsFilter").GetComponent<AllaVex.Engine.UI.Views.HQ.SectorsFilter>();
			var sectorsGroup = sectorsFilter.gameObject.AddComponent<ToggleGroup>();
			var sectorFilters = new List<AllaVex.Engine.UI.Views.HQ.SectorFilter>(); // its sectors' tabs (a toggle and an icon each, one on at a time)
			foreach (var sector in new[] { BusinessSectorsTypes.Town, BusinessSectorsTypes.HeavyIndustry, BusinessSectorsTypes.Farm })
			{
				var tab = Child(sector.ToString(), sectorsFilter.gameObject);
				sectorFilters.Add(new AllaVex.Engine.UI.Views.HQ.SectorFilter { SectorCategory = sector, Toggle = tab.AddComponent<Toggle>(), Icon = tab.AddComponent<Image>() });
				// The toggle of the filter just added joins the group.
				sectorFilters[sectorFilters.Count - 1].Toggle.group = sectorsGroup;
			}
			SetField(sectorsFilter, "_sectorFilterList", sectorFilters);
			cityHall.gameObject.SetActive(true);
			// Activated so that it awakes; Activate then switches it off without Hide.
			_inactiveAtStart.Add(cityHall.gameObject); // hidden without its hide (it reads the player's city, loaded at start)
			foreach (var panel in new UIPanelView[] { unlockArea, energyPanel, energyLayout, funPanel, funLayout, hqs })
			{
				panel.gameObject.SetActive(true);
				_awakeAtStart.Add(panel);
			}
			// quests, achievements, the daily bonus: the quest panel's and the achievements panel's mediators show them (the HUD's
			// buttons), the daily bonus's shows it when the preloader hides: they awake with the scene, then hide. The items'
			// prefabs (an achievement, a day's bonus with its three looks: past, today, to come) are assets
			var questPanel = Panel<AllaVex.Engine.UI.Extensions.QuestPanel.QuestPanelView>("QuestPanel", hidden);
			var achievementPanel = Panel<AllaVex.Engine.UI.Extensions.AchievementPanel.AchievementPanelView>("AchievementPanel", hidden);
			achievementPanel.transform.Find("_itemPrefab").SetParent(_prefabs.transform, false);
			var dailyBonus = Panel<Assets.Scripts.Engine.UI.Views.DailyBonus.DailyBonusView>("DailyBonusPanel", hidden);
			var dailyBonusItem = dailyBonus.transform.Find("_dailyBonusItemPrefab");
			dailyBonusItem.SetParent(_prefabs.transform, false);
			foreach (var look in new[] { "_completDayDatState", "_currentDayState", "_nextDayState" })
			{
				// Typed as object, so SetField writes into this one instance even if the type is a
				// struct, and the item receives that same boxed instance.
				object state = new Assets.Scripts.Engine.UI.Views.DailyBonus.DailyBonusItemState();
				var stateObject = Child(look, dailyBonusItem.gameObject);
				SetField(state, "_stateGo", stateObject);
				SetField(state, "_awardCounter", Child("Count", stateObject).AddComponent<TextMeshProUGUI>());
				SetField(state, "_awardIcon", Child("Icon", stateObject).AddComponent<Image>());
				SetField(state, "_dayNum", Child("Day", stateObject).AddComponent<TextMeshProUGUI>());
				SetField(dailyBonusItem.GetComponent<Assets.Scripts.Engine.UI.Views.DailyBonus.DailyBonusItem>(), look, state);
			}
			dailyBonus.transform.Find("_collectButton").GetComponent<Button>().onClick.AddListener(dailyBonus.OnCollectClick);
			// the celebration popup of a quest achieved, an order sent, an achievement earned: it listens from its PostConstruct
			var fxPopUp = Panel<FxPopUpPanelView>("FxPopUpPanel", hidden);
			foreach (var panel in new UIPanelView[] { questPanel, achievementPanel, dailyBonus, fxPopUp })
			{
				panel.gameObject.SetActive(true);
				_awakeAtStart.Add(panel);
			}
			// the quests building's panel (its tap shows it): a quest's card (the template of its conditions), its scroll's viewport
			var questsBuildingPanel = Panel<AllaVex.Engine.UI.Extensions.QuestsBuildingPanel.QuestsBuildingPanelView>("QuestsBuildingPanel", hidden);
			var questInfo = questsBuildingPanel.GetComponentInChildren<AllaVex.Engine.UI.Extensions.QuestsBuildingPanel.QuestInfoView>(true);
			questInfo.gameObject.AddComponent<CanvasGroup>(); // it fades
			questInfo.gameObject.AddComponent<Button>(); // the card itself is pressed (the hard tutorial waits for its press)
			foreach (var part in questInfo.GetComponentsInChildren<MonoBehaviour>(true))
			{
				FillReferences(part, 2);
			}
			var questsScroll = questsBuildingPanel.transform.Find("_questScrollRect").GetComponent<ScrollRect>();
			questsScroll.viewport = Child("Viewport", questsScroll.gameObject).AddComponent<RectTransform>();
			// the hard tutorial's goals: a quest card's collect button (the box of its rewards, a popup: its reward items' prefab an asset)
			questInfo.CollectButton.onClick.AddListener(questInfo.CollectReward);
			// the button that the tutorials switch off while they lead to a card: the sample card's icon (a tap on it leads away);
			// the cards and their collect buttons, which their steps point at, stay
			SetField(questsBuildingPanel, "_buttonsToEnableDisable", new List<Selectable> { Field<Button>(Field<AllaVex.Engine.UI.Extensions.QuestsBuildingPanel.QuestConditionIcon>(questInfo, "_questConditionIcon"), "_button") });
			var rewardBox = Panel<RewardBoxPopupView>("RewardBoxPopup", hidden);
			rewardBox.transform.Find("_rewardItemPrefab").SetParent(_prefabs.transform, false);
			popups.Add(rewardBox);

			LoaderPanel = Child("LoaderPanel", hidden).AddComponent<LoaderPanelView>();
			var loader = LoaderPanel.gameObject;
			LoaderPanel.FillImage = Child("Progress", loader).AddComponent<HorizontalProgressBar>();
			LoaderPanel.Percent = Child("Percent", loader).AddComponent<TextMeshProUGUI>();
			LoaderPanel.TipsText = Child("Tips", loader).AddComponent<TextMeshProUGUI>();
			LoaderPanel.PreloaderHolder = Child("Preloader", loader);
			LoaderPanel.CloudAnimation = Child("Clouds", loader).AddComponent<PreloaderCloudAnimation>();
			LoaderPanel.CloudAnimation.Clouds = LoaderPanel.CloudAnimation.gameObject.AddComponent<CanvasGroup>();
			LoaderPanel.LogoImage = Child("Logo", loader).AddComponent<Image>();
			LoaderPanel.LoadingLabel = Child("Loading", loader);
			LoaderPanel.DownloadingLabel = Child("Downloading", loader);
			LoaderPanel.DownloadingLabel.SetActive(false);
			LoaderPanel.DownloadingText = Child("DownloadingText", LoaderPanel.DownloadingLabel).AddComponent<TextMeshProUGUI>();
			LoaderPanel.BackgroundImage = Child("Background", loader).AddComponent<Image>();

			// the city camera
			var cameraObject = Child("Main Camera", _holder);
			// The tag Camera.main looks up.
			cameraObject.tag = "MainCamera";
			cameraObject.AddComponent<Camera>();
			// A pitch of 45° and a yaw of 45°. SpriteMesh reads the same x angle back for the
			// buildings' sprites.
			cameraObject.transform.eulerAngles = new Vector3(45f, 45f, 0f);
			// far back along its view, high above what the map objects' sorting lifts (a moved building stands at the map's
			// greatest depth + 12) and near enough that the rays (1000) reach the ground: an orthographic camera's picture is the same
			cameraObject.transform.position = new Vector3(20f, 30f, -10f) - cameraObject.transform.forward * 600f;
			cameraObject.GetComponent<Camera>().orthographicSize = 5f;
			Camera = cameraObject.AddComponent<CameraView>();
			var bounds = Child("CameraBounds", cameraObject).AddComponent<CameraBounds>();
			bounds.Min = new Vector2(-10f, -10f);
			// The bounds span 110 units on each axis. The sector maps are placed at 0 and 50 along
			// X and Z.
			bounds.Max = new Vector2(100f, 100f); // the three sectors' maps (town, heavy industry above it, farm beside it), a margin round them
			Camera.CameraBounds = bounds;
			Camera.CloudAnimation = Child("CloudAnimation", cameraObject).AddComponent<CanvasObjectFlyEffect>();
			// the swipe's sensitivity is the zoom (the input hands a swipe in the camera's sizes): the ground follows the finger
			Camera.SectorSettingses.Add(new CameraView.SectorSettings { SectorId = 1, CameraBounds = bounds, MinZoom = 3f, MaxZoom = 12f,
				SwipeSensitivityMin = 3f, SwipeSensitivityMax = 12f });

			// the tutorial's shared controls (the lookers, the blocker, the replics: UI rects, hidden until a tutorial or a
			// hint leads), the hints', the soft tutorials' and the hard tutorial's step views (each leads the player when its hint,
			// tutorial or step is launched)
			var tutorial = Child("Tutorial", ui);
			TutorialControls = Child("SharedControls", tutorial).AddComponent<TutorialViewSharedControls>();
			SetField(TutorialControls, "_buyPopupView", buyPopup);
			SetField(TutorialControls, "_loaderPanel", LoaderPanel);
			SetField(TutorialControls, "_cloudAnimation", Camera.CloudAnimation);
			SetField(TutorialControls, "_confirmBuildButton", constractConfirm.BuildButton);
			SetField(TutorialControls, "_popupConfirmButton", buyPopup.YesButton);
			FillReferences(TutorialControls, 4);
			// the skip button (hidden until a step starts in a build that allows skipping) skips the hard tutorial
			var skipTutorial = TutorialControls.transform.Find("_skipTutorialButton").GetComponent<Button>();
			skipTutorial.onClick.AddListener(TutorialControls.SkipTutorial);
			skipTutorial.gameObject.SetActive(false);
			// the replics: an anchor of each position, a look (blank picture) and a mouth of each character's expression
			var replics = TutorialControls.ReplicsController;
			var anchors = new List<ReplicsController.ReplicAnchor>();
			foreach (ReplicPosition position in Enum.GetValues(typeof(ReplicPosition)))
			{
				// One anchor per ReplicPosition value.
				anchors.Add(new ReplicsController.ReplicAnchor { PositionType = position, Anchor = Child("Anchor" + position, replics.gameObject).transform });
			}
			SetField(replics, "_replicAnchors", anchors);
			var looks = new List<ReplicsController.CharacterExpressionSpriteMouthPosition>();
			foreach (ReplicCharacter character in Enum.GetValues(typeof(ReplicCharacter)))
			{
				// One look per character and expression pair: n characters with m expressions give
				// n·m entries.
				foreach (CharacterExpression expression in Enum.GetValues(typeof(CharacterExpression)))
				{
					looks.Add(new ReplicsController.CharacterExpressionSpriteMouthPosition
					{
						ReplicCharacter = character, CharacterExpression = expression,
						Sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero),
						MouthPosition = Child("Mouth" + character + expression, replics.gameObject).transform
					});
				}
			}
			SetField(replics, "_characterExpressionsSpritesMouthPositions", looks);
			foreach (var looker in TutorialControls.GetComponentsInChildren<TutorialLookAtController>(true))
			{
				looker.gameObject.AddComponent<RectTransform>();
				SetField(looker, "_pointerSet", PointerSet(looker.gameObject));
			}
			foreach (var panel in TutorialControls.GetComponentsInChildren<UIPanelView>(true))
			{
				panel.gameObject.SetActive(false);
			}
			foreach (var type in typeof(HintTutorialView).Assembly.GetTypes())
			{
				if ((typeof(HintTutorialView).IsAssignableFrom(type) || typeof(SoftTutorialView).IsAssignableFrom(type) || typeof(HardTutorialView).IsAssignableFrom(type)) && !type.IsAbstract)
				{
					// Added under the inactive holder, so it awakes at Activate.
					var tutorialView = Child(type.Name, tutorial).AddComponent(type);
					if (tutorialView is HintTutorialViewLetsWatchVideos videos)
					{
						videos.CinemaPanelView = cinemaPanel;
					}
					if (tutorialView is HintTutorialViewShouldConnectBuildingToMainRoad roadHint)
					{
						// the HUD's road buttons it leads the player to
						SetField(roadHint, "_roadButton", Hud.ButtonRoad.gameObject);
						SetField(roadHint, "_addRoadButton", Hud.ButtonRoadAdd.gameObject);
						SetField(roadHint, "_removeRoadButton", hud.transform.Find("_removeRoadImage").gameObject);
					}
					FillReferences(tutorialView, 1);
				}
			}

			// the storyline (a new player's story before the tutorial): its camera, its scenes (Spine prefabs of Resources: blank),
			// the loader panel it hides while playing, its skip button (hidden until the story plays)
			var storyline = Child("Storyline", ui).AddComponent<AllaVex.Engine.Storyline.StorylineManagerView>();
			// Added disabled, so it renders nothing at start.
			storyline.gameObject.AddComponent<Camera>().enabled = false;
			SetField(storyline, "_scenesList", new List<string> { "Storyline/Scene1", "Storyline/Scene2" });
			SetField(storyline, "loaderPanel", LoaderPanel.gameObject);
			FillReferences(storyline, 1);
			var skipStoryline = storyline.transform.Find("_skipStoryline").gameObject;
			skipStoryline.AddComponent<Button>().onClick.AddListener(storyline.SkipStory);
			skipStoryline.SetActive(false);

			// services that live on the scene
			SoundManager = Child("SoundManager", _holder).AddComponent<SoundManager>();
			SoundManager.SoundsMixer = new AudioMixer();
			var soundPlayer = Child("SoundPlayObject", _prefabs);
			soundPlayer.AddComponent<AudioSource>();
			SoundManager.SoundPlayObjectPrefab = soundPlayer.AddComponent<SoundPlayObject>();
			SoundManager.BackgroundMusicPlaylists.Add(new SoundManager.LevelPlaylist { LevelName = "Main", Playlist = new List<AudioClip> { null } });
			// the volumes it starts with, and the effects it holds from the start (the others load from Resources: blank clips);
			// the blank clips are a second long
			SoundManager.StartMusicVolume = 1f;
			SoundManager.StartSfxVolume = 1f;
			// 44100 samples at 44100 Hz on one channel: one second.
			SoundManager.PreloadedSfx = new List<AudioClip> { AudioClip.Create("email", 44100, 1, 44100, false) };
			ViewSettings = Child("MapObjectViewSettings", _holder).AddComponent<GlobalMapObjectViewSettings>();
			AdsWrapper = Child("Ads", _holder).AddComponent<FyberWrapper>();
			Child("ApplicationEvents", _holder).AddComponent<AllaVex.GameLogic.GameManager.ApplicationEventsView>(); // OnApplicationPause -> SignalOnApplicationPause
			RoutineRunner = Child("RoutineRunner", _holder).AddComponent<RoutineRunner>();

			// the canvas over the map: its item containers and the prefabs they clone (blank: no art)
			WorldSpaceCanvas = Child("WorldSpaceCanvas", _holder).AddComponent<WorldSpaceCanvas>();
			// Public instance fields only. ItemContainer is tested first: it is a Component too,
			// and would otherwise get a prefab.
			foreach (var field in typeof(WorldSpaceCanvas).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (typeof(ItemContainer).IsAssignableFrom(field.FieldType))
				{
					var container = (ItemContainer)Child(field.Name, WorldSpaceCanvas.gameObject).AddComponent(field.FieldType);
					// A container clones its items into itself.
					container.Container = container.transform;
					field.SetValue(WorldSpaceCanvas, container);
				}
				else if (typeof(Component).IsAssignableFrom(field.FieldType))
				{
					var prefab = Child(field.Name, _prefabs);
					Type[] parts;
					// The parts named in CanvasPrefabParts go on before the component. The ??
					// keeps a component already present instead of adding a second.
					if (CanvasPrefabParts.TryGetValue(field.FieldType, out parts))
					{
						foreach (var part in parts)
						{
							prefab.AddComponent(part);
						}
					}
					var component = prefab.GetComponent(field.FieldType) ?? prefab.AddComponent(field.FieldType);
					FillReferences(component, 2);
					field.SetValue(WorldSpaceCanvas, component);
				}
			}

			// production: the factory's, the mine's and the field's panels (their mediators show them on a tap on their
			// buildings: they awake with the scene, then hide), the products dragged from them, their slots' prefab (a drop
			// target each); the ready products' bubbles over the buildings; the warehouse's panel (with its upgrade part),
			// its full-warehouse popup and the finish-production popup
			var factoryPanel = Panel<AllaVex.Engine.UI.Views.FactoryPanelView.FactoryPanelView>("FactoryPanel", hidden);
			factoryPanel.SlotPrefab = ProductionParts(factoryPanel.SlotPrefab, factoryPanel.ChooseCrystalToBoostPanelDraggable2);
			// Four products, Product0 to Product3, each with its own place under the panel.
			factoryPanel.DraggableProductItems = Enumerable.Range(0, 4).Select(i => Draggable<DraggableProductItem>("Product" + i, factoryPanel.gameObject)).ToList();
			factoryPanel.BoostButton.onClick.AddListener(factoryPanel.OnBoostClick);
			factoryPanel.BuyNewSlotButton.onClick.AddListener(factoryPanel.OnUnlockNewSlotClick);
			factoryPanel.UpgradeButton.onClick.AddListener(factoryPanel.OnUpgradeFactoryClick);
			factoryPanel.LeftArrowButton.onClick.AddListener(factoryPanel.OnPreviousFactoryPressed);
			factoryPanel.RightArrowButton.onClick.AddListener(factoryPanel.OnNextFactoryPressed);
			factoryPanel.InfoButton.onClick.AddListener(factoryPanel.OnInfoButtonClick);
			var minePanel = Panel<AllaVex.GameLogic.MinePanel.MinePanelView>("MinePanel", hidden);
			minePanel.SlotPrefab = ProductionParts(minePanel.SlotPrefab, minePanel.ChooseCrystalToBoostPanelDraggable2);
			minePanel.DraggableProductItems = Enumerable.Range(0, 4).Select(i => Draggable<DraggableProductItem>("Product" + i, minePanel.gameObject)).ToList();
			minePanel.BoostButton.onClick.AddListener(minePanel.OnBoostClick);
			minePanel.BuyNewSlotButton.onClick.AddListener(minePanel.OnUnlockNewSlotClick);
			minePanel.UpgradeButton.onClick.AddListener(minePanel.OnUpgradeMineClick);
			minePanel.LeftArrowButton.onClick.AddListener(minePanel.OnPreviousMinePressed);
			minePanel.RightArrowButton.onClick.AddListener(minePanel.OnNextMinePressed);
			minePanel.InfoButton.onClick.AddListener(minePanel.OnInfoButtonClick);
			SetField(minePanel.UpgradePanel, "_panelType", Assets.LanraRa.UI.Core.Views.PanelType.ChildTab); // a part of the mine's panel, not the UI manager's upgrade panel
			var fieldPanelObject = Child("AgriculturalPanel", hidden);
			fieldPanelObject.SetActive(false);
			var fieldPanel = fieldPanelObject.AddComponent<AllaVex.Engine.UI.Extensions.Agricultural.AgriculturalPanelView>();
			SetField(fieldPanel, "_draggablePlantItems", new List<DraggableProductItem> { Draggable<DraggableCropItem>("Plant", fieldPanelObject) }); // the balance's one plant
			SetField(fieldPanel, "_cropItem", Draggable<DraggableCropItem>("Crop", fieldPanelObject));
			SetField(fieldPanel, "_fertilizeItem", Draggable<DraggableCropItem>("Fertilizer", fieldPanelObject));
			FillReferences(fieldPanel, 2);
			fieldPanel.SkipButton.onClick.AddListener(fieldPanel.SkipProduction);
			foreach (var panel in new UIPanelView[] { factoryPanel, minePanel, fieldPanel })
			{
				panel.gameObject.SetActive(true);
				_awakeAtStart.Add(panel);
			}
			var readyProducts = Child("ReadyProducts", WorldSpaceCanvas.gameObject).AddComponent<ReadyProductsIndicator>();
			FillReferences(readyProducts, 2);
			readyProducts.ReadyProductItem.gameObject.AddComponent<MapObjectLooker>();
			readyProducts.ReadyProductItem.RawImageGameObject.AddComponent<Image>();
			readyProducts.ReadyProductItem.transform.SetParent(_prefabs.transform, false);
			SetField(readyProducts.ReadyProductItem, "_panelType", Assets.LanraRa.UI.Core.Views.PanelType.World); // a bubble of the world-space canvas, not of the UI manager's stack
			SetField(WorldSpaceCanvas, "_readyProudctsController", readyProducts);
			var warehousePanel = Panel<Assets.Scripts.Engine.UI.Views.Warehouse.WarehouseView>("WarehousePanel", hidden);
			var warehouseUpgrade = warehousePanel.GetComponentInChildren<Assets.Scripts.Engine.UI.Views.Warehouse.WarehouseUpgradeView>(true);
			FillReferences(warehouseUpgrade, 2);
			SetField(warehouseUpgrade, "_panelType", Assets.LanraRa.UI.Core.Views.PanelType.ChildTab); // a part of the warehouse's panel, not the UI manager's upgrade panel
			warehousePanel.transform.Find("_resourceItemPrefab").SetParent(_prefabs.transform, false); // its products' cards' prefab: an asset
			warehouseUpgrade.transform.Find("_productCountCard").SetParent(_prefabs.transform, false); // its price's cards' prefab: an asset
			warehouseUpgrade.ButtonUpgrade.onClick.AddListener(warehouseUpgrade.OnUpgradeButtonClick);
			warehouseUpgrade.transform.Find("_buttonUpgradeSoft").GetComponent<Button>().onClick.AddListener(warehouseUpgrade.OnUpgradeButtonClick);
			// the bank buttons of the panels that show the player's coins and premium coins: the bank's tab of either
			foreach (var (panel, soft, premium) in new (UIPanelView, UnityEngine.Events.UnityAction, UnityEngine.Events.UnityAction)[]
			         { (factoryPanel, factoryPanel.OnSoftBankButtonClick, factoryPanel.OnPremiumBankButtonClick), (minePanel, minePanel.OnSoftBankButtonClick, minePanel.OnPremiumBankButtonClick),
				         (warehousePanel, warehousePanel.OnSoftBankButtonClick, warehousePanel.OnPremiumBankButtonClick), (shop, shop.OnBankButtonClick, shop.OnPremiumBankButtonClick) })
			{
				Child("SoftBankButton", panel.gameObject).AddComponent<Button>().onClick.AddListener(soft);
				Child("PremiumBankButton", panel.gameObject).AddComponent<Button>().onClick.AddListener(premium);
			}
			var warehousePopup = Panel<WarehousePopUpView>("WarehousePopUp", hidden);
			warehousePopup.transform.Find("_confirmButton").gameObject.AddComponent<Button>().onClick.AddListener(warehousePopup.OnConfirmClick);
			warehousePopup.transform.Find("_cancelButton").gameObject.AddComponent<Button>().onClick.AddListener(warehousePopup.OnCancelClick);
			warehousePopup.gameObject.SetActive(true); // its Initialize reads injected parts before it shows: it awakes with the scene
			_awakeAtStart.Add(warehousePopup);
			popups.Add(warehousePopup);
			popups.Add(Panel<FinishProductionPopup>("FinishProductionPopup", hidden));
			// These parts exist only once the loop above has filled the canvas's prefabs, so these
			// lines must follow it.
			WorldSpaceCanvas.BuildingSatisfactionChangePrefab.DefaultParticleSystem.gameObject.AddComponent<ParticleSystemRenderer>(); // its smiles' renderer
			WorldSpaceCanvas.BuildingStatesAttentionPrefab.ProductReadyToLoadImage.AddComponent<Image>(); // a supply's product icon
			// a building's bubble: its button (the player taps it) opens what the bubble shows
			var bubble = WorldSpaceCanvas.BuildingStatesAttentionPrefab.ShortPopup.AddComponent<Button>();
			bubble.onClick.AddListener(WorldSpaceCanvas.BuildingStatesAttentionPrefab.OnShowFullPopupButtonClick);

			// the terrain under the map: quads of tiles (their bundles)
			EnviromentMap = Child("EnviromentMap", _holder).AddComponent<EnviromentMapController>();
			var quadPrefab = Child("MapQuad", _prefabs);
			quadPrefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
			EnviromentMap.MapQuadPrefab = quadPrefab.AddComponent<MapQuad>();
			EnviromentMap.Settings = new EnviromentMapController.SectorMapSettings
			{
				SectorId = 1, Size = new Vector2(40f, 40f), MinDepth = 1, MaxDepth = 2, MinHorizontalQuads = 2, MinVerticalQuads = 2,
				MapProps = new List<GameObject>()
			};

			// the clouds over a sector still locked (their particles: art, blank): they block its map's interactions until removed
			var clouds = Child("MapClouds", _holder).AddComponent<AllaVex.GameLogic.FX.MapCloudsControlller>();
			SetField(clouds, "_farmParticleSystems", new List<ParticleSystem> { Child("FarmClouds", clouds.gameObject).AddComponent<ParticleSystem>() });
			SetField(clouds, "_heavyIndustryParticleSystems", new List<ParticleSystem> { Child("HeavyIndustryClouds", clouds.gameObject).AddComponent<ParticleSystem>() });

			// the town's ground grid (shown while building): a tile map of the city's size in chunks, redrawn when the map is set
			var gridDrawer = Child("GridDrawer", _holder).AddComponent<GridDrawer>();
			gridDrawer.Shader = Shader.Find("Unlit/Transparent");
			SetField(gridDrawer, "_sectorType", AllaVex.GameLogic.BuildingSystem.City.Models.Api.BusinessSectorsTypes.Town);

			// the global city's map and its six buildings (set on the map when the global map is loaded)
			GlobalCityMap = Child("GlobalCityMap", _holder).AddComponent<GlobalCityMapView>();
			SetField(GlobalCityMap, "_powerStationView", GlobalBuilding<PowerStationView>("PowerStation"));
			SetField(GlobalCityMap, "_casinoBuildingView", GlobalBuilding<CasinoBuildingView>("Casino"));
			SetField(GlobalCityMap, "_burgerBuildingView", GlobalBuilding<BurgerBuildingView>("Burger"));
			SetField(GlobalCityMap, "_tradingShopBuildingView", GlobalBuilding<TradingShopBuildingView>("TradingShop"));
			SetField(GlobalCityMap, "_tradingMarketBuildingView", GlobalBuilding<TradingMarketBuildingView>("TradingMarket"));
			SetField(GlobalCityMap, "_intercityRoadView", GlobalBuilding<IntercityRoadView>("IntercityRoad"));

			// the map objects: models and views (prefabs of the bundles), their atlases
			var mapObjects = Child("MapObjects", _holder);
			MapObjectsGenerator = Child("MapObjectsGenerator", mapObjects).AddComponent<UnityMapObjectsGenerator>();
			MapObjectDependencies = Child("MapObjectDependencies", mapObjects).AddComponent<MapObjectDependencies>();
			SetField(MapObjectDependencies, "_defaultMaterial", new Material(Shader.Find("Standard"))); // a building's look without its atlas
			BuildingsPrefabManager = Child("BuildingsPrefabManager", mapObjects).AddComponent<BuildingsPrefabManager>();

			// the maps of the business sectors (the town's, the heavy industry's to its north, the farm's to its east): the
			// views of their map objects (a road: the generator's static blank road prefab); the town's traffic on its roads
			// (cars and citizens: blank prefabs; the lane offsets of a road tile's corners)
			var lockedSubSector = Child("LockedSubSector", _prefabs).AddComponent<LockedSubSectorView>();
			FillReferences(lockedSubSector, 1);
			lockedSubSector.Mesh.gameObject.AddComponent<MeshRenderer>();
			// its tap area: a unit square lying on the map (the view scales it to the sub-sector's cells), on its input layer
			lockedSubSector.gameObject.layer = LayerMask.NameToLayer("LockedSubSector");
			lockedSubSector.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
			// Zero depth: turned 90° about X, the box lies flat on the map, one cell by one, until
			// the view scales it.
			lockedSubSector.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0f);
			// The town at the origin, heavy industry 50 along +Z, the farm 50 along +X.
			TownMap = SectorMap("TownMap", BusinessSectorsTypes.Town, Vector3.zero, lockedSubSector);
			SectorMap("HeavyIndustryMap", BusinessSectorsTypes.HeavyIndustry, new Vector3(0f, 0f, 50f), lockedSubSector);
			SectorMap("FarmMap", BusinessSectorsTypes.Farm, new Vector3(50f, 0f, 0f), lockedSubSector);
			// the ground the constructors' and the input's raycasts hit (layer "Ground"): a plane under all the maps
			var ground = Child("Ground", _holder);
			ground.layer = LayerMask.NameToLayer("Ground");
			// Centred on the holder: from −500 to 500 along X and Z, with no height.
			ground.AddComponent<BoxCollider>().size = new Vector3(1000f, 0f, 1000f);
			// input: the layer checker reads the mouse (Input) each frame and dispatches the taps, long taps, drags, swipes and pinches
			Child("InputLayerChecker", _holder).AddComponent<Assets.LanraRa.Input.InputController.InputLayerChecker>();
			// the arrows round a map object being moved (their cell markers: art)
			Child("Arrows", _holder).AddComponent<Assets.Scripts.Engine.UI.Components.Arrows.ArrowsComponent>().Arrows =
				new List<AllaVex.Engine.UI.Components.MapObjectCellLoocker>();
			ConstractAnimations = Child("ConstractAnimations", _holder).AddComponent<AllaVex.Engine.BuildingSystem.MapObjects.ConstractAnimations.ConstractAnimationsContainer>();
			ConstractAnimations.AnimationViewPrefabs = new List<AllaVex.Engine.BuildingSystem.MapObjects.ConstractAnimations.ConstractAnimationView>();
			var road = Child("Road", _prefabs);
			road.AddComponent<BoxCollider>();
			road.layer = LayerMask.NameToLayer("Buildings"); // taps: the input's raycast takes a road for a map object, as the buildings
			var roadTile = Child("Tile", road);
			roadTile.AddComponent<MeshFilter>();
			roadTile.AddComponent<MeshRenderer>();
			var roadView = road.AddComponent<RoadMapObjectView>();
			roadView.ObjectTypeId = new Assets.LanraRa.Utilities.Id<IMapObjectType>(1);
			roadView.Dimentions = Vector2.one;
			SetField(roadView, "_roadTileView", roadTile.AddComponent<RoadTileView>());
			SetField(roadView, "_roadPropsView", Child("Props", road).AddComponent<RoadPropsView>());
			MapObjectsGenerator.StaticPrefabs = new List<MapObjectView> { roadView };

			Child("TimeOptimizator", _holder).AddComponent<Assets.LanraRa.UtilitesEngine.TimeOptimizator>(); // the frame time they move by
			Traffic = Child("Traffic", _holder).AddComponent<TrafficManager>();
			var trafficConfig = ScriptableObject.CreateInstance<TrafficConfig>();
			// A tile's corner nodes a quarter in from each edge of its unit square, e.g. (0.25, 0,
			// 0.25) to (0.75, 0, 0.75): lanes half a tile apart. The sidewalks' corners sit 0.1
			// in.
			var corners = new RoadTileNodeConfig
			{
				LeftBottom = new Vector3(0.25f, 0f, 0.25f), RightBottom = new Vector3(0.75f, 0f, 0.25f),
				LeftTop = new Vector3(0.25f, 0f, 0.75f), RightTop = new Vector3(0.75f, 0f, 0.75f)
			};
			SetField(trafficConfig, "_roadTileNodeConfigs", new List<RoadTileNodeConfig>());
			SetField(trafficConfig, "_defaultRoadTileNodeConfig", corners);
			SetField(trafficConfig, "_sidewalkTileConfigs", new List<RoadTileNodeConfig>());
			SetField(trafficConfig, "_defaultSidewalkTileConfig", new RoadTileNodeConfig
			{
				LeftBottom = new Vector3(0.1f, 0f, 0.1f), RightBottom = new Vector3(0.9f, 0f, 0.1f),
				LeftTop = new Vector3(0.1f, 0f, 0.9f), RightTop = new Vector3(0.9f, 0f, 0.9f)
			});
			SetField(Traffic, "_trafficConfig", trafficConfig);
			var car = Child("Car", _prefabs);
			car.AddComponent<Animation>();
			var locomotor = car.AddComponent<Locomotor>();
			FillReferences(locomotor, 1);
			// The same sector id as the camera's and the terrain's settings.
			locomotor.SectorAnimations.Add(new Locomotor.SectorAnimationsData
			{
				SectorId = 1, EnterClip = new AnimationClip { name = "EnterTown" }, ExitClip = new AnimationClip { name = "ExitTown" }
			});
			var citizen = Child("Citizen", _prefabs);
			var citizenModel = Child("Model", citizen);
			citizenModel.AddComponent<MeshFilter>();
			var model = citizenModel.AddComponent<CitizenModelView>();
			foreach (var side in new[] { "_leftBottom", "_leftTop", "_rightBottom", "_rightTop" })
			{
				// Each of the four sides gets its data with an empty mesh list.
				SetField(model, side, new CitizenModelView.AnimationData { Meshes = new List<Mesh>() });
			}
			var citizenView = citizen.AddComponent<CitizenView>();
			SetField(citizenView, "_modelView", model);
			var townTraffic = Child("TownTraffic", Traffic.gameObject).AddComponent<TrafficController>();
			SetField(townTraffic, "_locomotorPrefabs", new List<Locomotor> { locomotor });
			SetField(townTraffic, "_citizenPrefabs", new List<CitizenView> { citizenView });
			SetField(Traffic, "_trafficControllers", new List<TrafficController> { townTraffic });


			// the city's screens: the HUD's other buttons (their clicks as the prefab wires them: the sectors' build
			// buttons, the remove-road button on its image's object, the gems and warehouse buttons on theirs, the buttons that
			// have no field: quests, bank, coins, gems' info, auction, hints, chat, home, the population's, happiness' and profile's
			// tooltips), the construction progress bar's speed-up button, the buy popup's yes button
			Hud.ButtonAgro.onClick.AddListener(() => Hud.OnBuildButtonClick((int)BusinessSectorsTypes.Farm));
			Hud.ButtonIndustrial.onClick.AddListener(() => Hud.OnBuildButtonClick((int)BusinessSectorsTypes.HeavyIndustry));
			foreach (var (button, click) in new (string, UnityEngine.Events.UnityAction)[] { ("_removeRoadImage", Hud.OnRemoveRoadButtonClick),
				         ("_messagesButton", Hud.OnMailButtonClick), ("_settingsButton", Hud.OnSettingButtonClick), ("_friendsButton", Hud.OnFriendsButtonClick),
				         ("_achievementButton", Hud.OnAchievementsButtonClick), ("QuestsButton", Hud.OnShowQuestPanel),
				         ("_gameObjectNanoGems", Hud.OnOpenNanoGemsBankButtonClick), ("_gameObjectWarehouseSlider", Hud.OnWarehouseButtonClick),
				         ("BankButton", Hud.OnOpenBankButtonClick), ("SoftBankButton", Hud.OnOpenSoftBankButtonClick),
				         ("NanoGemsInfoButton", Hud.OnOpenNanoGemsInfoButtonClick), ("AuctionButton", Hud.OnAuctionButtonClick),
				         ("HintsButton", Hud.OnHintsButtonClick), ("ChatButton", Hud.OnChatButtonClick), ("HomeButton", Hud.OnHomeButtonClick),
				         ("PopulationButton", Hud.ShowPopulationPopup), ("HappinessButton", Hud.ShowHappinessTooltip), ("ProfileButton", Hud.ShowProfileTooltip) })
			{
				(hud.transform.Find(button)?.gameObject ?? Child(button, hud)).AddComponent<Button>().onClick.AddListener(click);
			}
			// the buttons that the tutorials switch off while they lead: all but the road and build buttons, which their steps
			// point at (and switch themselves)
			SetField(Hud, "_buttonsToEnableDisable", hud.GetComponentsInChildren<Button>(true)
				.Except(new[] { Hud.ButtonRoad, Hud.ButtonRoadAdd, Hud.ButtonCity, Hud.ButtonAgro, Hud.ButtonIndustrial }).ToList<Selectable>());
			var progressBar = WorldSpaceCanvas.ConstractionProgressBarPrefab;
			progressBar.SpeedUpButton.GetComponent<Button>().onClick.AddListener(progressBar.OnSpeedUp);
			buyPopup.YesButton.onClick.AddListener(buyPopup.OnConfirmPressed);
			Child("CancelButton", buyPopup.gameObject).AddComponent<Button>().onClick.AddListener(buyPopup.OnCancelPressed);
			// the repair panel's repair button; the popup of the products too few (repair, the shop): its Initialize reads
			// injected parts, so it awakes with the scene, then hides; its items' prefab (the repair panel's too) is an asset
			repairPanel.RepairButton.onClick.AddListener(repairPanel.OnRepairBuildingButtonClick);
			repairPanel.ProductCountCard.transform.SetParent(_prefabs.transform, false);
			var notEnough = Panel<AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel.NotEnoughtResourcesPanel>("NotEnoughtResourcesPanel", hidden);
			var notEnoughItems = notEnough.transform.Find("_container").GetComponent<ItemContainer>();
			notEnoughItems.gameObject.AddComponent<RectTransform>();
			notEnough.transform.Find("_productCountCard").SetParent(_prefabs.transform, false);
			notEnough.BuyButton.onClick.AddListener(notEnough.Buy);
			notEnough.transform.Find("_tradeButton").GetComponent<Button>().onClick.AddListener(notEnough.OnTradeButtonClick);
			Child("CloseButton", notEnough.gameObject).AddComponent<Button>().onClick.AddListener(notEnough.HideNotEnoughResourcesPanel);
			notEnough.gameObject.SetActive(true);
			_awakeAtStart.Add(notEnough);
			popups.Add(notEnough);
			// the upgrade panels (a building's upgrade arrow shows the first; a dwelling's the second, its products dragged onto
			// it, each upgrade item in a slot of its own): Initialize reads injected parts, so they awake with the scene, then
			// hide; the first's items' prefab is an asset
			var upgrade = Panel<Assets.Scripts.Engine.UI.Views.UpgradePanel.UpgradePanelView>("UpgradePanel", hidden);
			upgrade.transform.Find("_productCountCard").SetParent(_prefabs.transform, false);
			upgrade.ButtonUpgrade.onClick.AddListener(upgrade.OnUpgradeButtonClick);
			upgrade.transform.Find("_buttonUpgradeSoft").GetComponent<Button>().onClick.AddListener(upgrade.OnUpgradeButtonClick);
			var upgradeWithProducts = Panel<AllaVex.GameLogic.Upgrade.UpgradeWithProductsPanelView>("UpgradeWithProductsPanel", hidden);
			var upgradeItems = new List<DraggableUpgradeItem>();
			for (var i = 0; i < 3; i++)
			{
				var upgradeItem = Child("Item", Child("Slot" + i, upgradeWithProducts.gameObject));
				upgradeItem.AddComponent<Image>(); // its product's picture
				// upgradeItems[i] is the item just added in this slot.
				upgradeItems.Add(upgradeItem.AddComponent<DraggableUpgradeItem>());
				FillReferences(upgradeItems[i], 1);
			}
			SetField(upgradeWithProducts, "_upgradeItems", upgradeItems);
			upgradeWithProducts.transform.Find("_priceButton").GetComponent<Button>().onClick.AddListener(upgradeWithProducts.OnRefreshButtonPressed);
			// a dwelling's panel (its mediator shows it, or the upgrade panel with products, on a tap on the dwelling; a locked
			// building's repair panels: the soon and HQ ones where their pictures are, else the repair panel)
			var dwellingPanel = Panel<DwellingPanelView>("DwellingPanel", hidden);
			dwellingPanel.gameObject.AddComponent<SetPanelToBuildingBehaviour>(); // it follows its building on the screen
			dwellingPanel.gameObject.AddComponent<RectTransform>();
			dwellingPanel.UpgradeButton.onClick.AddListener(dwellingPanel.OnUpgradeDwellingClick);
			Child("ExitButton", dwellingPanel.gameObject).AddComponent<Button>().onClick.AddListener(dwellingPanel.OnExitPressed);
			Panel<RepairBuildingSoonPanel>("RepairBuildingSoonPanel", hidden);
			Panel<RepairHQBuildingPanel>("RepairHQBuildingPanel", hidden);
			foreach (var panel in new UIPanelView[] { upgrade, upgradeWithProducts, dwellingPanel })
			{
				panel.gameObject.SetActive(true);
				_inactiveAtStart.Add(panel.gameObject); // their hides tell the buildings' attention views, which read the player, not loaded yet
			}

			// Matches each panel's exact type, so a subclass of a listed type is not made
			// auto-closing. It runs after every panel of the scene has been created.
			foreach (var panel in _holder.GetComponentsInChildren<UIPanelView>(true).Where(p => AutoClosingPanels.Contains(p.GetType())))
			{
				SetField(panel, "_isAutoClosing", true);
				SetField(panel, "_isAutoFading", true); // the UI manager's fade lies round it: a tap on it closes the panel
			}

			// Runs after every SetField and FillReferences above, so it only fills what they left
			// null. The blanks made later in Bind get their own call.
			foreach (var holder in new[] { _holder, _prefabs })
			{
				foreach (var component in holder.GetComponentsInChildren<MonoBehaviour>(true))
				{
					InitSerializedCollections(component);
				}
			}
		}

		/// <summary>Binds the interfaces to the scene's components (the views are injected when they awake).</summary>
		public void Bind(IInjectionBinder binder)
		{
			// ToInject(false) keeps the binder from injecting into the bound value; these get
			// theirs when they awake under the scene.
			binder.Bind<IUIManager>().ToValue(UIManager).ToInject(false);
			binder.Bind<IPopupManager>().ToValue(PopupsManager).ToInject(false);
			binder.Bind<IWorldSpaceCanvas>().ToValue(WorldSpaceCanvas).ToInject(false);
			binder.Bind<ISoundManager>().ToValue(SoundManager).ToInject(false);
			// Bound without ToInject(false): the binder injects into these values itself.
			binder.Bind<IAdsWrapper>().ToValue(AdsWrapper);
			binder.Bind<IRoutineRunner>().ToValue(RoutineRunner);
			binder.Bind<IMapObjectsGenerator>().ToValue(MapObjectsGenerator).ToInject(false);
			binder.Bind<IMapObjectDependencies>().ToValue(MapObjectDependencies);
			binder.Bind<IGlobalMapObjectViewSettings>().ToValue(ViewSettings);
			binder.Bind<IEnviromentMapController>().ToValue(EnviromentMap).ToInject(false);
			binder.Bind<IBuildingsPrefabManager>().ToValue(BuildingsPrefabManager).ToInject(false);
			binder.Bind<ITutorialViewSharedControls>().ToValue(TutorialControls).ToInject(false);
			binder.Bind<IBuildingsIconsManager>().ToValue(BuildingsIcons).ToInject(false);
			binder.Bind<ITrafficManager>().ToValue(Traffic).ToInject(false);
			binder.Bind<AllaVex.Engine.BuildingSystem.MapObjects.ConstractAnimations.IConstractAnimationsContainer>().ToValue(ConstractAnimations).ToInject(false);
			// the buildings' prefabs come from their bundles (art: none here); the manager's preloaded prefabs hold a blank
			// view of each map object type of the balance instead, given when it starts loading them
			var mapObjectsData = binder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObjectsData>();
			// AddOnce: the blanks are made on the first dispatch alone. A later dispatch makes
			// none and leaves the manager's list as it is.
			binder.GetInstance<SignalStartLoadMapObjectPrefabs>().AddOnce(() =>
			{
				var blanks = new List<MapObjectView>();
				var atlas = new Texture2D(1, 1) { name = "MapObjects" }; // the buildings' sprites (their shop icons): blank
				MapObjectDependencies.AddAtlas(atlas);
				var sectors = binder.GetInstance<AllaVex.GameLogic.City.Models.Api.IBusinessSectorsData>().BusinessSectors
					.Select(sector => sector.BusinessSectorType).ToList();
				// All is true for an empty SectorIds, so an object with no sector also gets a
				// blank. GroupBy keeps the first object of each type id: one blank per type.
				foreach (var building in mapObjectsData.MapObjects.Where(o => o.SectorIds.All(sectors.Contains))
					.GroupBy(o => o.ObjectTypeID.Value).Select(group => group.First()))
				{
					var type = building.ObjectTypeID.Value;
					var blank = Child("MapObject" + type, _prefabs);
					blank.AddComponent<MeshFilter>();
					blank.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
					// NameToLayer returns -1 for a name the project lacks, and -1 is not a valid
					// layer. The Buildings, Ground and LockedSubSector layers must exist in the
					// project.
					blank.layer = LayerMask.NameToLayer("Buildings");
					// its sprite (blank art): a quad over its cells as the camera sees them, which its collider takes (the input's taps hit it)
					var sprite = SpriteMesh(blank.name, building.Dimensions, Camera.transform.eulerAngles.x);
					blank.AddComponent<MeshCollider>().sharedMesh = sprite;
					Type viewType;
					// A type with no entry in BuildingViews gets a plain MapObjectView.
					var view = (MapObjectView)blank.AddComponent(BuildingViews.TryGetValue(building.MapObjectType, out viewType) ? viewType : typeof(MapObjectView));
					view.ObjectTypeId = new Assets.LanraRa.Utilities.Id<IMapObjectType>(type);
					// The same name as the mesh, the name the sprite is registered under below.
					view.SpriteName = blank.name;
					MapObjectDependencies.AddSprite(sprite, atlas.name);
					FillReferences(view, 1);
					// The blank is made after the constructor's pass over the prefabs, so its
					// lists are made empty here.
					InitSerializedCollections(view);
					if (view is AgriculturalFieldView)
					{
						blank.AddComponent<Animation>(); // a field's growing animations (art: none)
					}
					blanks.Add(view);
				}
				// Replaces the manager's list wholesale with one blank per type.
				SetField(BuildingsPrefabManager, "_preloadedPrefabs", blanks);
				// the products' pictures (art: blank, as the buildings' sprites)
				var productSprites = binder.GetInstance<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.IProductTextureContainer>();
				foreach (var product in binder.GetInstance<Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api.IProductsData>().Products)
				{
					productSprites.AddProductSprite(product.ProductTypeID, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
				}
			});
			// the warehouse's panel (no mediator of it in src/): SignalShowWarehousePanel shows it with the city's warehouse
			binder.GetInstance<AllaVex.Engine.UI.Extensions.MapObjects.Warehouse.SignalShowWarehousePanel>().AddListener(full =>
			{
				// Set before ShowPanel so the panel has its warehouse when shown. The cast throws
				// if the city's map object of that type is not an IWarehouseMapObject.
				UIManager.GetPanel<Assets.Scripts.Engine.UI.Views.Warehouse.WarehouseView>().Warehouse = (AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IWarehouseMapObject)binder
					.GetInstance<AllaVex.GameLogic.GameManager.Models.api.IGameManager>().CurrentUserCity.GetMapObjectInCityByType(AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Warehouse);
				UIManager.ShowPanel<Assets.Scripts.Engine.UI.Views.Warehouse.WarehouseView>();
			}); // the warehouse's panel shown
			// the bank: SignalShowBankPanel shows the tab asked for
			// the bank: SignalShowBankPanel shows the tab asked for (the HUD's gems button asks for the nano gems panel)
			binder.GetInstance<AllaVex.GameLogic.PlayerProfile.Models.Api.SignalShowBankPanel>().AddListener(tab =>
			{
				// A StartTabType other than these three shows nothing.
				if (tab == Assets.Scripts.Engine.UI.Views.Bank.StartTabType.Hard) UIManager.ShowPanel<HardTabView>();
				else if (tab == Assets.Scripts.Engine.UI.Views.Bank.StartTabType.Soft) UIManager.ShowPanel<SoftTabView>();
				else if (tab == Assets.Scripts.Engine.UI.Views.Bank.StartTabType.Gems) UIManager.ShowPanel<Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel.NanoGemsPanelView>();
			});
			// The HUD stays inactive until the start's end is signalled; it is shown then, once.
			binder.GetInstance<AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals.FinishApplicationInitSignal>()
				.AddOnce(() => UIManager.ShowPanel<Assets.Scripts.Engine.UI.Views.Hud.HudView>());
		}

		/// <summary>The scene's objects awake (Awake, OnEnable; Start on the next frame).</summary>
		public void Activate()
		{
			// Turning the holder on runs Awake and OnEnable on every object beneath it whose own
			// flag is on. The views among them get their injection and mediators here, so Bind
			// must have run first.
			_holder.SetActive(true);
			// Hide runs only once every panel has awoken, so each mediator exists and hears it.
			// These panels were set active only to get that awake.
			foreach (var panel in _awakeAtStart)
			{
				panel.Hide();
			}
			// awake, hidden without their hides, and not shown (their Awake took them for shown: the tutorial's
			// wait for the dwelling's upgrade panel passed before the player's tap)
			foreach (var panel in _inactiveAtStart)
			{
				// Switched off without Hide, whose side effects read data that loads later in the
				// start.
				panel.SetActive(false);
				// Visible's storage is written by name because Awake left it true, and a true
				// Visible would count the panel as shown. Renaming the property makes SetField
				// throw here.
				SetField(panel.GetComponent<UIPanelView>(), "<Visible>k__BackingField", false);
			}
		}

		/// <summary>
		/// A global building under GlobalCityMap, which must exist before the first call. Each call
		/// takes the next place in the row.
		/// </summary>
		private T GlobalBuilding<T>(string name) where T : AGlobalCityBuildingView
		{
			var building = Child(name, GlobalCityMap.gameObject);
			building.AddComponent<BoxCollider>();
			building.AddComponent<MeshFilter>(); // its blank mesh, which the lookers over it (its upgrade arrow, its hint) read
			// the player's tap: on the input's Buildings layer, at its place on the global map (the buildings in a row,
			// as their map positions; the global map south of the town, inside the camera's bounds)
			building.layer = LayerMask.NameToLayer("Buildings");
			// childCount already includes the building just added, so minus one is its index.
			// PowerStation lands at x 4, Casino 10, Burger 16, TradingShop 22, TradingMarket 28
			// and IntercityRoad 34, all at z −5. The order of the SetField calls decides the
			// places.
			building.transform.position = new Vector3(4f + 6f * (GlobalCityMap.transform.childCount - 1), 0f, -5f);
			return building.AddComponent<T>();
		}

		/// <summary>The restaurant's panel (the burger game): its screens (modes, opponent, game, results) with the items a
		/// game shows: a mode item for each mode, three burgers to make (their slots take the dragged ingredients) and three
		/// to show as the task, the opponent's burger, the ingredient container the config's ingredients are laid out from.
		/// Its mediator listens for SignalShowRestaurantPanel and the config loaded at start, so it awakes with the scene.</summary>
		private static RestaurantPanelView RestaurantPanel(GameObject container)
		{
			var panel = Child("RestaurantPanel", container).AddComponent<RestaurantPanelView>();
			// Depth 5 reaches the subviews' own parts, which the lines below read by field.
			FillReferences(panel, 5);
			var choose = panel.GetComponentInChildren<ChooseModeSubview>(true);
			var modes = new List<ModeItem>();
			for (var i = 0; i < 3; i++)
			{
				modes.Add(Child("Mode" + i, choose.gameObject).AddComponent<ModeItem>());
				FillReferences(modes[i], 1);
			}
			SetField(choose, "_modeItems", modes);

			var game = panel.GameSubview;
			var task = game.GetComponentInChildren<TaskSubview>(true);
			var burgers = game.GetComponentInChildren<BurgersSubview>(true);
			var taskItems = new List<BurgerItem>();
			var items = new List<BurgerItem>();
			var slots = new List<BurgerSlot>();
			for (var i = 0; i < 3; i++)
			{
				taskItems.Add(BurgerItem("Task" + i, task.gameObject));
				var slot = Child("Slot" + i, burgers.gameObject).AddComponent<BurgerSlot>();
				items.Add(BurgerItem("Burger", slot.gameObject));
				// items[i] is the burger just added for this slot.
				SetField(slot, "_burgerItem", items[i]);
				var entered = new UnityEngine.Events.UnityEvent();
				// slot is declared inside the loop, so each listener captures its own slot and not
				// the last one.
				entered.AddListener(() => burgers.OnPointerEntered(slot));
				SetField(slot, "_onPointerEntered", entered);
				FillReferences(slot, 1);
				slots.Add(slot);
			}
			SetField(task, "_burgerItems", taskItems);
			SetField(burgers, "_burgerItems", items);
			SetField(burgers, "_burgerSlots", slots);
			SetField(game.GetComponentInChildren<OpponentSubview>(true), "_burgerItemProgress", BurgerItem("Opponent", game.gameObject));

			// its buttons, as the prefab wires them: the close (leave the game), the choice of mode's skip of the energy's
			// cooldown and its video button, each mode's play button (on its look of a mode unlocked), the opponent's start, the
			// results' collect and replay
			Child("CloseButton", panel.gameObject).AddComponent<Button>().onClick.AddListener(panel.OnCloseClick);
			Field<Button>(choose, "_buttonSkip").onClick.AddListener(choose.OnSkipClick);
			var watchVideo = Field<Button>(panel, "_watchVideoButton");
			// Moved under the choice of mode, whose handler it calls.
			watchVideo.transform.SetParent(choose.transform, false);
			watchVideo.onClick.AddListener(choose.OnWatchVideoClick);
			// The play button goes on each mode's _enabledContainer, so it shows only with that
			// look.
			modes.ForEach(mode => Child("PlayButton", Field<GameObject>(mode, "_enabledContainer")).AddComponent<Button>().onClick.AddListener(mode.OnPlayClick));
			var opponent = panel.GetComponentInChildren<OpponentSearchingSubview>(true);
			Field<Button>(opponent, "_buttonStart").onClick.AddListener(opponent.OnStartClick);
			var results = panel.GetComponentInChildren<ResultsSubview>(true);
			Field<Button>(results, "_buttonCollect").onClick.AddListener(results.OnCollectRewardClick);
			Field<Button>(results, "_buttonReplay").onClick.AddListener(results.OnReplayClick);

			// the screens other than the choice of mode are shown as the game goes on
			panel.GetComponentInChildren<OpponentSearchingSubview>(true).gameObject.SetActive(false);
			game.gameObject.SetActive(false);
			panel.GetComponentInChildren<ResultsSubview>(true).gameObject.SetActive(false);
			return panel;
		}

		/// <summary>The screens of the order desks, the food supply, the trade and the bank (each its parts filled; the items'
		/// prefabs among the prefabs; the buttons wired as their prefabs wire them).</summary>
		private void OrdersTradeAndBank(GameObject hidden, List<BasePopupView> popups)
		{
			// trade: the trading shop's and market's panel, hidden (its product filters read the loaded player when they awake);
			// its shop and market tabs share the lots' card prefab, the sale panel and the ad view
			var trade = Child("TradePanel", hidden).AddComponent<TradeView>();
			// Switched off at once and put in neither start list, so it stays asleep through
			// Activate.
			trade.gameObject.SetActive(false);
			var card = Child("TradeItemCard", _prefabs).AddComponent<TradeItemCard>();
			FillReferences(card, 3);
			var shopTab = Child("_shopPanel", trade.gameObject).AddComponent<ShopPanelView>();
			var marketTab = Child("_marketPanel", trade.gameObject).AddComponent<MarketPanelView>();
			var tradeAd = Child("_tradeAdView", trade.gameObject).AddComponent<TradeAdView>();
			var sale = Child("_saleSubView", trade.gameObject).AddComponent<SaleSubView>();
			SetField(marketTab, "_tradeAdView", tradeAd);
			SetField(tradeAd, "_shopPanel", shopTab);
			SetField(tradeAd, "_marketPanel", marketTab);
			foreach (var tab in new BaseTradePanelView[] { shopTab, marketTab })
			{
				SetField(tab, "_itemCardPrefab", card);
				SetField(tab, "_saleSubView", sale);
				FillReferences(tab, 3);
			}
			SetField(trade, "_shopPanel", shopTab);
			SetField(trade, "_marketPanel", marketTab);
			SetField(trade, "_tradeAdView", tradeAd);
			FillReferences(trade, 2);
			Child("SoftBankButton", trade.gameObject).AddComponent<Button>().onClick.AddListener(trade.OnSoftBankButtonClick);
			Child("PremiumBankButton", trade.gameObject).AddComponent<Button>().onClick.AddListener(trade.OnPremiumBankButtonClick);
			FillReferences(tradeAd, 1);
			FillReferences(sale, 3);
			sale.SaleNewItemCard.transform.SetParent(_prefabs.transform, false);
			var onSale = card.GetComponentInChildren<DefaultLotView>(true); // the lots' buttons, as the card's prefab wires them
			Field<Button>(onSale, "_purchaseButton").onClick.AddListener(onSale.OnPurchaseButtonClick);
			var empty = card.GetComponentInChildren<EmptyLotView>(true);
			Field<Button>(empty, "_emptySlotButton").onClick.AddListener(empty.OnCreateButtonClick);
			var newSlot = card.GetComponentInChildren<NewSlotView>(true);
			Field<Button>(newSlot, "_newSlotButton").onClick.AddListener(newSlot.OnCreateButtonClick);
			Field<Button>(newSlot, "_newSlotButtonSmall").onClick.AddListener(newSlot.OnCreateButtonClick);
			var sold = card.GetComponentInChildren<PurchasedLotView>(true);
			Field<Button>(sold, "_collectButton").onClick.AddListener(sold.OnCollectButtonClick);
			var selling = card.GetComponentInChildren<SellingLotView>(true);
			Field<Button>(selling, "_cancelLotButton").onClick.AddListener(selling.OnCancelLotButtonClick);
			foreach (var part in trade.GetComponentsInChildren<UIPanelView>(true).Where(p => p != trade))
			{
				// Every part under the trade panel, the panel itself left out by the Where: its
				// tabs as ChildTab, the rest as Child.
				SetField(part, "_panelType", part is BaseTradePanelView ? PanelType.ChildTab : PanelType.Child); // its tabs and popups stay in it
				// Only the confirmations and the sale panel are switched off; the tabs stay on
				// under the inactive trade panel.
				if (part is ConfirmTradeItemPopup || part is SaleSubView)
				{
					part.gameObject.SetActive(false); // the purchase's and the lot's removal's confirmations, the sale panel: shown when asked for
				}
			}
			var removeLot = Field<ConfirmTradeItemPopup>(marketTab, "_removeTradeItemView");
			Field<Button>(removeLot, "_removeByPremButton").onClick.AddListener(removeLot.OnConfirmButtonClick);
			var purchaseLot = Field<ConfirmTradeItemPopup>(shopTab, "_purchaseItemView"); // the shop's purchase confirmation: its price button buys
			Field<Button>(purchaseLot, "_removeByPremButton").onClick.AddListener(purchaseLot.OnConfirmButtonClick);
			foreach (var confirmation in new[] { removeLot, purchaseLot })
			{
				Child("CloseButton", confirmation.gameObject).AddComponent<Button>().onClick.AddListener(confirmation.Hide); // its close button
			}
			foreach (var counter in trade.GetComponentsInChildren<TextCounterEffect>(true))
			{
				SetField(counter, "_label", counter.gameObject.AddComponent<TextMeshProUGUI>()); // the label a counter writes
			}

			// a sector's order desk (its building's attention shows it): the order boxes (their prefab; a tap on a box selects its
			// order), the selected order's info with its send button, the video's sub-panel (the panel's child); the popup
			// of the products an order lacks is the one placed above
			var desk = Child("OrderDeskPanel", hidden).AddComponent<OrderDeskPanelView>();
			// Like the trade panel: inactive and in neither list.
			desk.gameObject.SetActive(false);
			var deskAd = Child("_orderDeskAdView", desk.gameObject).AddComponent<OrderDeskAdView>();
			SetField(deskAd, "_orderDeskPanelView", desk);
			SetField(desk, "_orderDeskAdView", deskAd);
			FillReferences(desk, 3);
			FillReferences(deskAd, 1);
			SetField(deskAd, "_panelType", PanelType.Child);
			var box = Field<OrderBoxStand>(desk, "_orderBoxStandPrefab");
			box.transform.SetParent(_prefabs.transform, false);
			box.gameObject.AddComponent<Button>().onClick.AddListener(box.OnBoxClick);
			Field<Component>(desk.OrderInfoPopup, "_orderRequirementItemPrefab").transform.SetParent(_prefabs.transform, false);
			desk.OrderInfoPopup.SendOrderButton.onClick.AddListener(desk.OrderInfoPopup.OnSendOrderButtonClick);
			Field<Button>(desk, "_watchVideoButton").onClick.AddListener(desk.OnWatchAdButtonClick);
			Child("CloseButton", desk.gameObject).AddComponent<Button>().onClick.AddListener(desk.OnCloseButtonClick); // its close button (no field)

			// the food supply station's panel (its mediator shows it on the station's tap: it awakes with the scene, then hides):
			// an item for each of the station's slots, in its place (hidden while its slot is empty; dragged onto the drag
			// receiver), the claim button
			var foodSupply = Panel<FoodSupplyPanelView>("FoodSupplyPanel", hidden);
			var foodItems = new List<DraggableSupplyFoodItem>();
			for (var i = 0; i < 4; i++)
			{
				foodItems.Add(Child("SupplyFoodItem", Child("Slot" + i, foodSupply.gameObject)).AddComponent<DraggableSupplyFoodItem>());
				foodItems[i].gameObject.AddComponent<Image>(); // its product's picture
				FillReferences(foodItems[i], 1);
			}
			SetField(foodSupply, "_supplyFoodItems", foodItems);
			foreach (var (button, click) in new (string, UnityEngine.Events.UnityAction)[] { ("_claimButton", foodSupply.OnClaimRewardButtonClick), ("_watchVideoButton", foodSupply.OnWatchAdButtonClick) })
			{
				Field<Button>(foodSupply, button).onClick.AddListener(click);
				Field<Button>(foodSupply, button).gameObject.AddComponent<Animator>(); // its animator is enabled when the panel shows
			}
			foodSupply.gameObject.SetActive(true);
			_awakeAtStart.Add(foodSupply);

			// the city order desk (its mediator shows it on its building's tap: it awakes with the scene, then hides): a view
			// for each truck with its slots' views (a slot's button), the info of the slot chosen (its load and buy buttons), the
			// video's sub-panel (the panel's child); UI rects where their code reads them
			var cityDesk = Child("CityOrderDeskPanel", hidden).AddComponent<Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel.CityOrderDeskPanelView>();
			var trucks = new List<Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel.OrderTruckView>();
			for (var i = 0; i < 2; i++)
			{
				trucks.Add(Child("Truck" + i, cityDesk.gameObject).AddComponent<Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel.OrderTruckView>());
				var truckSlots = new List<Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel.TruckSlotView>();
				for (var j = 0; j < 3; j++)
				{
					truckSlots.Add(Child("Slot" + j, trucks[i].gameObject).AddComponent<Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel.TruckSlotView>());
					truckSlots[j].gameObject.AddComponent<RectTransform>();
					FillReferences(truckSlots[j], 1);
					Field<Button>(truckSlots[j], "_slotButton").gameObject.AddComponent<RectTransform>();
					Field<Animation>(truckSlots[j], "_door").gameObject.AddComponent<RectTransform>();
					Field<Button>(truckSlots[j], "_slotButton").onClick.AddListener(truckSlots[j].OnOrderButtonClick);
				}
				SetField(trucks[i], "_truckSlotViews", truckSlots);
				FillReferences(trucks[i], 1);
				// the truck's clips (art: blank) call its events' receiver, on the animation's object: the trip's elements
				// shown once it has left, hidden when it is back, then its award's or its next order's slots
				var truckAnimation = Field<Animation>(trucks[i], "_truckAnimation");
				// An animation event calls the named method on the components of the Animation's
				// own object, so the receiver goes there.
				SetField(trucks[i], "_carAnimationEventsReceiver", truckAnimation.gameObject.AddComponent<Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel.CarAnimationEventsReceiver>());
				foreach (var (clipName, functions) in new[] { ("SendOrder", new[] { "ShowCarInTripElements" }), ("ResultArrived", new[] { "HideCarInTripElements", "OnResultArrivedAnimationEnds" }), ("GetNewOrder", new[] { "OnGetNewOrderAnimationEnds" }) })
				{
					// The legacy Animation component plays legacy clips only. The clip is empty,
					// so every event it holds sits at time 0.
					var clip = new AnimationClip { name = clipName, legacy = true };
					foreach (var function in functions)
					{
						clip.AddEvent(new AnimationEvent { functionName = function });
					}
					truckAnimation.AddClip(clip, clipName);
				}
				Field<Button>(trucks[i], "_skipTripTimeButton").onClick.AddListener(trucks[i].OnSkipTruckWaitingButtonClick);
				Child("BuyCarButton", Field<GameObject>(trucks[i], "_unlockCarElements")).AddComponent<Button>().onClick.AddListener(trucks[i].OnBuyCarButtonClick); // a locked truck's
			}
			SetField(cityDesk, "_truckViews", trucks);
			FillReferences(cityDesk, 2);
			// The ad view came from FillReferences of the desk; only its panel type is set here.
			SetField(Field<Component>(cityDesk, "_cityOrderDeskAdView"), "_panelType", PanelType.Child);
			cityDesk.InfoPanel.gameObject.AddComponent<RectTransform>();
			cityDesk.InfoPanel.LoadProductButton.AddComponent<Button>().onClick.AddListener(cityDesk.InfoPanel.OnLoadButtonClick);
			Field<GameObject>(cityDesk.InfoPanel, "_buyProductButton").AddComponent<Button>().onClick.AddListener(cityDesk.InfoPanel.BuyProductButtonClick);
			foreach (var counter in cityDesk.GetComponentsInChildren<TextCounterEffect>(true))
			{
				SetField(counter, "_label", counter.gameObject.AddComponent<TextMeshProUGUI>()); // the label a counter writes
			}
			// Child left it active, so it awakes at Activate and is hidden there.
			_awakeAtStart.Add(cityDesk);

			// the bank's tabs (its window, their holder, is art): the coins for premium coins, the premium coins' packs; their
			// Show reads injected parts before it activates them: they awake with the scene, then hide
			var softTab = Panel<SoftTabView>("SoftTab", hidden);
			var hardTab = Panel<HardTabView>("HardTab", hidden);
			// Both tabs awake at Activate and are hidden there.
			softTab.gameObject.SetActive(true);
			hardTab.gameObject.SetActive(true);
			_awakeAtStart.Add(softTab);
			_awakeAtStart.Add(hardTab);
			Child("CloseButton", softTab.gameObject).AddComponent<Button>().onClick.AddListener(softTab.Hide); // the window's close button over either tab
			Child("CloseButton", hardTab.gameObject).AddComponent<Button>().onClick.AddListener(hardTab.Hide);
			// The soft tab's item prefab is made here under the prefabs; the hard tab's is the one
			// FillReferences made, moved below.
			softTab.ItemPrefab = Child("SoftItem", _prefabs).AddComponent<Assets.Scripts.Engine.UI.Views.Bank.SoftItem>(); // their items' prefabs
			FillReferences(softTab.ItemPrefab, 1);
			// The prefab FillReferences made under the tab is moved to the prefabs.
			hardTab.ItemPrefab.transform.SetParent(_prefabs.transform, false);
		}

		/// <summary>A burger of the restaurant: its parts' prefab and a look (blank) for each ingredient.</summary>
		private static BurgerItem BurgerItem(string name, GameObject parent)
		{
			var item = Child(name, parent).AddComponent<BurgerItem>();
			FillReferences(item, 2);
			var looks = new List<BurgerItem.MetaBurgerPart>();
			foreach (AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data.IngredientType type in
			         Enum.GetValues(typeof(AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data.IngredientType)))
			{
				var look = new BurgerItem.MetaBurgerPart();
				SetField(look, "_ingredientType", type);
				// Every ingredient gets the same height, one part per IngredientType value.
				SetField(look, "_height", 10);
				looks.Add(look);
			}
			SetField(item, "_metaBurgerParts", looks);
			return item;
		}

		/// <summary>A building's blank sprite: a quad in the view's plane (it faces the camera) from the corner cell up over the
		/// building's cells (<paramref name="dimensions"/>) as a camera of <paramref name="angle"/> degrees sees them.</summary>
		private static Mesh SpriteMesh(string name, Assets.LanraRa.Utilities.Vector2F dimensions, float angle)
		{
			// sqrt(0.5) ≈ 0.707 is cos 45°. The footprint's edges run at 45° to the screen, so X
			// reaches right by X·0.707 and Y left by Y·0.707. The height is the footprint's depth,
			// (X+Y)·0.707, foreshortened by the sine of the pitch. Example: 2×3 cells at 45° give
			// left −2.12, right 1.41, top 5·0.707·0.707 = 2.5.
			var half = Mathf.Sqrt(0.5f);
			float left = -dimensions.Y * half, right = dimensions.X * half;
			var top = (dimensions.X + dimensions.Y) * half * Mathf.Sin(angle * Mathf.Deg2Rad);
			// Triangles 0-2-1 and 1-2-3 wind clockwise as seen from local −Z, the side Unity
			// treats as the front. The mesh has no normals or UVs.
			return new Mesh
			{
				name = name,
				vertices = new[] { new Vector3(left, 0f, 0f), new Vector3(right, 0f, 0f), new Vector3(left, top, 0f), new Vector3(right, top, 0f) },
				triangles = new[] { 0, 2, 1, 1, 2, 3 }
			};
		}

		/// <summary>The hand of a tutorial looker (a serialized part of it), its objects under the looker.</summary>
		private static PointerSet PointerSet(GameObject looker)
		{
			var pointer = new PointerSet();
			SetField(pointer, "_transformBase", Child("PointerBase", looker).transform);
			SetField(pointer, "_transformStart", Child("PointerStart", looker).transform);
			SetField(pointer, "_transformTarget", Child("PointerTarget", looker).transform);
			SetField(pointer, "_hand", Child("Hand", looker));
			SetField(pointer, "_animation", Child("HandAnimation", looker));
			SetField(pointer, "_imageHand", Child("HandImage", looker).AddComponent<Image>());
			return pointer;
		}

		/// <summary>The slots' prefab of a production panel (an asset: a layout element, a drop target for the dragged
		/// products under it, its skip and collect buttons), and the crystal boosters of its boost panel (a picture and a colour each).</summary>
		private AllaVex.Engine.UI.Views.ProduceSlotView.ProduceSlotView ProductionParts(AllaVex.Engine.UI.Views.ProduceSlotView.ProduceSlotView slot, ChooseCrystalToBoostPanelDraggable2 boosters)
		{
			// Moved to the inactive prefabs holder, so its own components never awake; the panel's
			// clones do.
			slot.transform.SetParent(_prefabs.transform, false);
			slot.gameObject.AddComponent<LayoutElement>();
			Child("DragReceiver", slot.gameObject).AddComponent<DragReceiver>();
			slot.SkipButton.onClick.AddListener(slot.SkipButtonClick);
			slot.CollectButton.onClick.AddListener(slot.CollectButtonClick);
			foreach (var color in new[] { ECrystallColor.CRYSTAL_RED, ECrystallColor.CRYSTAL_GREEN, ECrystallColor.CRYSTAL_BLUE })
			{
				// "CRYSTAL_" is eight characters, so CRYSTAL_RED gives "_redBooster". The child
				// must exist under the boost panel, made by FillReferences from a field of that
				// name; without it this line throws.
				var booster = boosters.transform.Find("_" + color.ToString().Substring(8).ToLower() + "Booster").GetComponent<DraggableBooster>();
				booster.gameObject.AddComponent<Image>();
				SetField(booster, "_crystallColor", color);
			}
			return slot;
		}

		/// <summary>A product the player drags from a production panel, in its place (a UI rect) under the panel: its picture,
		/// its requirements' panel (a UI rect; its cards' prefab an asset) and its counter.</summary>
		private T Draggable<T>(string name, GameObject panel) where T : DraggableProductItem
		{
			var place = Child(name, panel);
			place.AddComponent<RectTransform>();
			// The Image and the item share the object. The requirements' card is moved to the
			// prefabs after its LayoutElement, so its clones carry one.
			var item = Child("Item", place).AddComponent<Image>().gameObject.AddComponent<T>();
			FillReferences(item, 4);
			item.RequirmentPanel.gameObject.AddComponent<RectTransform>();
			item.RequirmentPanel.transform.Find("_requirementsProductsPlane").gameObject.AddComponent<LayoutElement>();
			var card = item.RequirmentPanel.transform.Find("_itemPrefab");
			card.gameObject.AddComponent<LayoutElement>();
			card.SetParent(_prefabs.transform, false);
			return item;
		}

		/// <summary>A UI panel of the scene: hidden (inactive) in its container, its serialized parts filled.</summary>
		private static T Panel<T>(string name, GameObject container) where T : UIPanelView
		{
			var panel = Child(name, container);
			// Switched off before the view is added. When the holder turns on, only the panels set
			// active again afterwards awake; this one stays asleep until shown.
			panel.SetActive(false);
			var view = panel.AddComponent<T>();
			FillReferences(view, 2);
			return view;
		}

		/// <summary>
		/// A sector's map under the holder, at the given position. All three maps share the one
		/// locked sub-sector prefab.
		/// </summary>
		private CityMapView SectorMap(string name, BusinessSectorsTypes sector, Vector3 position, LockedSubSectorView lockedSubSector)
		{
			var map = Child(name, _holder).AddComponent<CityMapView>();
			map.transform.position = position;
			SetField(map, "_sectorType", sector);
			map.Props = Child("Props", map.gameObject).AddComponent<SectorEnviromentProps>();
			map.LockedSubSectorView = lockedSubSector;
			map.SubSectorBorderGenerator = Child("SubSectorBorders", map.gameObject).AddComponent<LockedSubSectorBorderGenerator>();
			FillReferences(map.SubSectorBorderGenerator, 1);
			map.SubSectorsContainer = Child("SubSectors", map.gameObject).transform;
			return map;
		}

		/// <summary>
		/// An active child with an identity local transform, since SetParent keeps no world
		/// position. It awakes only once every parent up to the root is active.
		/// </summary>
		private static GameObject Child(string name, GameObject parent)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		/// <summary>Unity's deserialization leaves no serialized list or array null: an empty one where the scene sets none.</summary>
		private static void InitSerializedCollections(MonoBehaviour component)
		{
			// Only array and List<> fields still null are filled. A list set before this pass, by
			// SetField, FillReferences or a field initializer, is kept.
			for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					var serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
					if (!serialized || field.IsInitOnly || field.GetValue(component) != null)
					{
						continue;
					}

					if (field.FieldType.IsArray)
					{
						// An empty array of the element type: a Button[] field gets a Button[0].
						field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
					}
					else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						field.SetValue(component, Activator.CreateInstance(field.FieldType));
					}
				}
			}
		}

		/// <summary>A blank prefab as the scene holds it: its serialized references to objects and components of its own
		/// (children) set, to <paramref name="depth"/> levels.</summary>
		private static void FillReferences(Component component, int depth)
		{
			// depth counts levels of children. With 1, the component's fields get children but
			// those children's own fields stay null; with 2 they are filled once more; with 0
			// nothing is made.
			if (depth <= 0)
			{
				return;
			}

			// Walks down the declared levels because GetFields returns no private field declared
			// on a base class. It stops at MonoBehaviour, so Unity's own types are left alone.
			for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					// Public or [SerializeField], and not [NonSerialized]: the fields Unity itself
					// would serialize.
					var serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized;
					// A reference set before the call, by SetField or by a higher level, is kept.
					// Unity's overloaded != also counts a destroyed object as unset. Readonly
					// fields are never filled.
					if (!serialized || field.IsInitOnly || field.GetValue(component) as UnityEngine.Object != null)
					{
						continue;
					}

					if (field.FieldType == typeof(GameObject))
					{
						// Each child is named after the field it fills, which every transform.Find
						// in this class relies on.
						field.SetValue(component, Child(field.Name, component.gameObject));
					}
					else if (field.FieldType == typeof(Transform))
					{
						field.SetValue(component, Child(field.Name, component.gameObject).transform);
					}
					else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
					{
						// A component field gets a child named after the field that carries that
						// component, filled one level less deep. Abstract types are skipped, since
						// AddComponent cannot make them, and stay null.
						var child = Child(field.Name, component.gameObject).AddComponent(field.FieldType);
						FillReferences(child, depth - 1);
						field.SetValue(component, child);
					}
				}
			}
		}

		/// <summary>A serialized private field's part (one the scene filled).</summary>
		private static T Field<T>(object target, string field) where T : class
		{
			// Looks only at non-public fields declared on the object's own class. A public field,
			// or one declared on a base class, is not found, and GetValue on null throws; a wrong
			// T throws InvalidCastException.
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>Sets a serialized private field, as the scene's data would.</summary>
		private static void SetField(object target, string field, object value)
		{
			// Walks the bases because a private field is found only on the class that declares it.
			// The walk starts at the object's own type, so a same-named field there wins over a
			// base's.
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (info != null)
				{
					info.SetValue(target, value);
					return;
				}
			}
			// A renamed or misspelt field fails at construction instead of leaving the part unset.
			// A value of the wrong type throws from SetValue instead.
			throw new MissingFieldException(target.GetType().Name, field);
		}
	}
}
