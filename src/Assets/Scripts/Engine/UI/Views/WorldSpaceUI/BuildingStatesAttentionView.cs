/*
 * A pooled world-space badge hovers over a map object and shows one attention icon for it.
 * SetAttentionIcon hides the icons, reduces the incoming flags to a single highest type, and
 * enables the matching image. It then points the MapObjectLooker at the target and starts looping
 * pulse tweens on the icon and its backing. UpdateState and ShowSimpleIcon store the AttentionData
 * that, with tutorial completion and the last set-active signal, decides whether the short popup
 * may appear. A tap on the badge runs through the stored type in a fixed order and dispatches the
 * signal for the first flag that matches; OnPop and OnPush reset looker, tweens and data as the
 * instance moves in and out of its pool.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using strange.extensions.mediation.impl;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using AllaVex.Engine.UI.Components;
using AllaVex.GameLogic.Utilities;

using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;

using AllaVex.Engine.UI.Extensions.Trade;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using AllaVex.Engine.UI.Extensions.HeadQuarterPanel;
using AllaVex.GameLogic.Orders;
using AllaVex.Engine.UI.Extensions.AchievementPanel;
using AllaVex.Engine.UI.Extensions;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;

namespace AllaVex.Engine.UI.Views.WorldSpaceUI
{
    /// <summary>
    /// Unity adds a MapObjectLooker alongside this component, so the GetCacheComponent lookup in
    /// Awake has one to find.
    /// </summary>
    [RequireComponent(typeof(MapObjectLooker))]
    public class BuildingStatesAttentionView : View, IPullableObject, ICloneable
    {
        #region Inject
        [Inject]
        public IGameManager jGameManager { get; set; }
        [Inject]
        public IHardTutorial jHardTutorial { get; set; }
        [Inject]
        public IConstructionController jConstructionController { get; set; }
        #endregion
        #region Inject signals
        [Inject]
        public SignalOnCinenaAttentionTap jCinemaAttentionTapSignal { get; set; }
        [Inject]
        public SignalOnCityOrderDeskAttentionTap jSignalOnCityOrderDeskAttentionTap { get; set; }
        [Inject]
        public SignalOnSectorsOrderDeskAttentionTap jSignalOnSectorsOrderDeskAttentionTap { get; set; }
        [Inject]
        public SignalOnAchievementAttentionTap jSignalOnAchievementAttentionTap { get; set; }
        [Inject]
        public SignalOnBuldingLockedAttentionTap jSignalOnBuldingLockedAttentionTap { get; set; }
        [Inject]
        public SignalOnCrystalAttentionTap jSignalOnCrystalAttentionTap { get; set; }
        [Inject]
        public SingalSetActiveBuildingStatesAttentionView jSingalSetActiveBuildingStatesAttentionView { get; set; }
        [Inject]
        public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }
        [Inject]
        public SignalOnTaxesAttentionTap jSignalOnTaxesAttentionTap { get; set; }
        [Inject]
        public SignalOnSupplyFoodAttentionTap jSignalOnSupplyFoodAttentionTap { get; set; }
        [Inject]
        public SignalOnDwellingHouseCoinAttentionTap jSignalOnDwellingHouseCoinAttentionTap { get; set; }
        [Inject]
        public SignalOnBuildingUpgradeAttentionTap jSignalOnBuildingUpgradeAttentionTap { get; set; }
        [Inject]
        public SignalOnQuestsBuildingQuestsAttentionTap jSignalOnQuestsBuildingQuestsAttentionTap { get; set; }
        [Inject]
        public SignalOnBuildingAttentionTap jSignalOnBuildingAttentionTap { get; set; }
        [Inject]
		public SignalShowTradePanel jSignalShowTradePanel { get; set; }
        #endregion

        #region Fields
        /// <summary>
        /// Icon references assigned in the inspector; SetAttentionIcon disables or deactivates each
        /// of these image slots before it enables at most one of them.
        /// </summary>
        public Image ElectricityImage;
        public Image RoadImage;
        public Image AdImage;
        public GameObject OrderDeskImage;
        public Image CrystalImage;
        public Image ActievementImage;
        public Image CoinImage;
        public Image BuildingLockedImage;
        public GameObject ShortPopup;
        public GameObject ProductReadyToLoadImage;
        public Image TradeProductBoughtImage;
        public Image ReadyForUpgradeImage;
        public Image ReadyForUpgradeResidentialImage;
        public Image ReadyForConstructImage;
        public Image QuestsAchievedImage;
        public Image QuestsAvailableImage;
        public Button AttentionButton;

        /// <summary>
        /// Backing graphic behind the icon; it pulses together with the icon while an attention is
        /// shown.
        /// </summary>
        [SerializeField]
        private Transform _attentionBack;

        private CacheMonobehavior _cacheMonobehavior;
        /// <summary>
        /// Stays null after OnPush until ShowSimpleIcon or UpdateState assigns it, and
        /// CanShortPopupBeShown returns false while it is null.
        /// </summary>
        private AttentionData _attentionData;
        /// <summary>
        /// Transform of the icon that EnableAttentionAnimation scales; Show resets it to the
        /// electricity icon.
        /// </summary>
        private Transform _attentionIcon;
        /// <summary>
        /// Both tweens are kept so DisableAttentionAnimation can rewind and destroy them before a
        /// new pulse starts or the instance is pooled.
        /// </summary>
        private GoTween _attentionBackTween;
        private GoTween _attentionIconTween;
        #endregion


        /// <summary>
        /// Holds the reduced single type after SetAttentionIcon, and OnShowFullPopupButtonClick
        /// reads that value.
        /// </summary>
        private AttentionsTypes currentAttentionType;
        private MapObjectView currentTarget;
        /// <summary>
        /// Last value received from the set-active signal; starts true so popups are allowed before
        /// any signal arrives.
        /// </summary>
        private bool IsShowAllowedBySignal = true;

        public CacheMonobehavior CacheMonobehavior => _cacheMonobehavior ??
                                                      (_cacheMonobehavior = new CacheMonobehavior(this));

        public MapObjectLooker MapObjectLooker { get; private set; }

        /// <summary>
        /// Injection setup runs before the looker lookup; CanShortPopupBeShown may also trigger it
        /// later.
        /// </summary>
        protected override void Awake()
        {
        
            InitInjectionsIfNotYet();
            MapObjectLooker = CacheMonobehavior.GetCacheComponent<MapObjectLooker>();
        }

        /// <summary>
        /// base.Awake runs only while jHardTutorial is still null, so calling this from several
        /// places does not repeat it once the injected tutorial is present.
        /// </summary>
        private void InitInjectionsIfNotYet()
        {
            if (jHardTutorial == null)
            {
                base.Awake();
            }

        }
        #region IPullableObject
        /// <summary>
        /// Pool that owns this instance; FreeObject hands the instance back to it.
        /// </summary>
        public IObjectsPull pullSource { get; set; }
        #endregion
        /// <summary>
        /// Returns a new instantiated copy of this component's game object, with its inspector
        /// references.
        /// </summary>
        public object Clone()
        {
            return Instantiate(this);
        }
        #region IPullableObject
        /// <summary>
        /// Called when taken from the pool: the looker resumes, and the popup stays hidden until
        /// SetAttentionIcon decides whether it may show.
        /// </summary>
        public void OnPop()
        {
            MapObjectLooker.enabled = true;
            ShortPopup.SetActive(value:false);
            gameObject.SetActive(value:true);
        }

        /// <summary>
        /// Clearing the looker target and offsets keeps a reused instance from following its
        /// previous building; nulling the data keeps the popup hidden until new data arrives.
        /// </summary>
        public void OnPush()
        {
            MapObjectLooker.enabled = false; ;
            MapObjectLooker.Target = null;
            MapObjectLooker.TargetCustomRotation = Vector3.zero;
            MapObjectLooker.TargetCustomOffset = Vector3.zero;

            _attentionData = null;
            DisableAttentionAnimation();
            ShortPopup.SetActive(value:false);
            gameObject.SetActive(value:false);
        }

        /// <summary>
        /// Without a pull source nothing happens, and the object stays active where it is.
        /// </summary>
        public void FreeObject()
        {
            if (pullSource != null)
            {
                pullSource.PushInstance(this);
            }
        }

        public void DestroyObject()
        {
            Destroy(obj:gameObject);

        }
        #endregion

        /// <summary>
        /// In friend mode the view is left untouched; otherwise the icon transform is reset and the
        /// current build-mode state is passed to OnChangeConstractController.
        /// </summary>
        public void Show()
        {
            if (jGameManager != null && jGameManager.IsFriendMode)
            {
                return;
            }
            _attentionIcon = ElectricityImage.transform;
            if (jConstructionController != null)
            {
                OnChangeConstractController(jConstructionController.IsBuildModeEnabled);
            }
        }


        public AttentionsTypes CurrentAttentionsType => currentAttentionType;

        public MapObjectView CurrentTarget => currentTarget;

        /// <summary>
        /// For ReadyForUpgrade the target's type and level choose the image: a dwelling house at
        /// level 0 gets the construct image, one at level 2 the residential upgrade image, and any
        /// other type the generic upgrade image.
        /// </summary>
        public void SetAttentionIcon(AttentionsTypes attentionType, MapObjectView target)
        {
            currentAttentionType = attentionType;
            currentTarget = target;
            // This check uses the raw flags before reduction and needs the signal flag, a
            // completed tutorial and stored data; the Road branch below may still turn the popup
            // off.
            ShortPopup.SetActive(IsShowAllowedBySignal && CanShortPopupBeShown() && attentionType != AttentionsTypes.None);
            ElectricityImage.enabled = false;
            AdImage.enabled = false;
            OrderDeskImage.SetActive(value:false);
            CrystalImage.enabled = false;
            ActievementImage.enabled = false;
            CoinImage.enabled = false;
            ProductReadyToLoadImage.SetActive(value:false);
            RoadImage.enabled = false;
            BuildingLockedImage.enabled = false;
            TradeProductBoughtImage.enabled = false;
            ReadyForUpgradeImage.enabled = false;
            ReadyForUpgradeResidentialImage.enabled = false;
            ReadyForConstructImage.enabled = false;
            QuestsAchievedImage.enabled = false;
            QuestsAvailableImage.enabled = false;

            // The CanvasGroup is reused or added on first use; blocksRaycasts is reset to true on
            // every call so a previous Road state does not keep taps disabled.
            var attentionButtonComponent = GetComponent<CanvasGroup>();
            if (!attentionButtonComponent)
            {
                attentionButtonComponent = gameObject.AddComponent<CanvasGroup>();
            }
            attentionButtonComponent.blocksRaycasts = true;

            // Only the highest type is kept, so a single icon is shown even when several flags are
            // set.
            currentAttentionType = attentionType.GetOnlyHighest();
            switch (currentAttentionType)
            {
                // None and unlisted types return here, before the looker target is assigned or a
                // new pulse starts, leaving every icon hidden.
                case AttentionsTypes.None:
                    {
                        return;
                    }
                case AttentionsTypes.BuildingLocked:
                    {
                        BuildingLockedImage.enabled = true;
                        _attentionIcon = BuildingLockedImage.transform;
                        break;
                    }
                case AttentionsTypes.Electricity:
                    {
                        ElectricityImage.enabled = true;
                        _attentionIcon = ElectricityImage.transform;
                        break;
                    }
                case AttentionsTypes.CinemaAd:
                    {
                        AdImage.enabled = true;
                        _attentionIcon = AdImage.transform;
                        break;
                    }
                case AttentionsTypes.OrderDesk:
                {
                    OrderDeskImage.SetActive(value: true);
                    _attentionIcon = OrderDeskImage.transform;
                    break;
                }
                case AttentionsTypes.CityOrderDesk:
                    {
                        OrderDeskImage.SetActive(value: true);
                        _attentionIcon = OrderDeskImage.transform;
                        break;
                    }
                case AttentionsTypes.Crystals:
                    {
                        CrystalImage.enabled = true;
                        _attentionIcon = CrystalImage.transform;
                        break;
                    }
                case AttentionsTypes.Achievement:
                    {
                        ActievementImage.enabled = true;
                        _attentionIcon = ActievementImage.transform;
                        break;
                    }
                case AttentionsTypes.Coin:
                    {
                        CoinImage.enabled = true;
                        _attentionIcon = CoinImage.transform;
                        break;
                    }
                case AttentionsTypes.CustomProductToLoad:
                    {
                        ProductReadyToLoadImage.SetActive(value:true);
                        _attentionIcon = ProductReadyToLoadImage.transform;
                        break;
                    }
                // A verified object shows the road icon with raycasts turned off on the group, so
                // the badge does not take taps; an unverified object gets the popup hidden and no
                // icon enabled.
                case AttentionsTypes.Road:
                case AttentionsTypes.Road|AttentionsTypes.Electricity:
                    {
                        if (!target.MapObjectModel.IsVerificated)
                        {
                            ShortPopup.SetActive(false);
                            break;
                        }

                        RoadImage.enabled = true;
                        _attentionIcon = RoadImage.transform;
                        attentionButtonComponent.blocksRaycasts = false;
                        break;
                    }
                case AttentionsTypes.TradeProductBought:
                    {
                        TradeProductBoughtImage.enabled = true;
                        _attentionIcon = TradeProductBoughtImage.transform;
                        break;
                    }
                case AttentionsTypes.ReadyForUpgrade:
                    {
                        // Dwelling houses at level 0 or below have not been upgraded yet, so they
                        // show the construct image instead of the residential upgrade image.
                        var mapObject = target.MapObjectModel;
                        if (mapObject.MapObjectType == MapObjectintTypes.DwellingHouse)
                        {
                            // for House Icon which not upgraded
                            if (mapObject.Level <= 0)
                            {
                                ReadyForConstructImage.enabled = true;
                                _attentionIcon = ReadyForConstructImage.transform;
                            }
                            else
                            {
                                ReadyForUpgradeResidentialImage.enabled = true;
                                _attentionIcon = ReadyForUpgradeResidentialImage.transform;
                            }

                        }
                        else
                        {
                            ReadyForUpgradeImage.enabled = true;
                            _attentionIcon = ReadyForUpgradeImage.transform;
                        }
                        break;
                    }
                case AttentionsTypes.QuestsAchieved:
                    {
                        QuestsAchievedImage.enabled = true;
                        _attentionIcon = QuestsAchievedImage.transform;
                        break;
                    }
                case AttentionsTypes.QuestsAvailable:
                    {
                        QuestsAvailableImage.enabled = true;
                        _attentionIcon = QuestsAvailableImage.transform;
                        break;
                    }
                default:
                    {
                        return;
                    }
            }
            // The badge then follows the target; the OrderDesk and Crystals tap branches read
            // their building from this same looker target.
            CacheMonobehavior.GetCacheComponent<MapObjectLooker>().Target = target;
            EnableAttentionAnimation();
        }

        /// <summary>
        /// Replaces the sprite on the product-ready icon and expects that object to carry an Image
        /// component.
        /// </summary>
        public void SetCustomSupplyIcon(Sprite sprite)
        {
            ProductReadyToLoadImage.GetComponent<Image>().sprite = sprite;
        }

        /// <summary>
        /// Builds fresh data holding only this flag, so CanShortPopupBeShown sees non-null data;
        /// unlike UpdateState, no flag is filtered out here.
        /// </summary>
        public void ShowSimpleIcon(AttentionsTypes attentionType, MapObjectView target)
        {
            _attentionData = new AttentionData();
            FlagsHelper.Set(ref _attentionData.AttentionType, attentionType);
            SetAttentionIcon(attentionType, target);
        }

        /// <summary>
        /// Data that carries Achievement, Crystals, TradeProductBought or CustomProductToLoad is
        /// ignored, and the current icon and data stay as they are; in this file those kinds reach
        /// the icon through ShowSimpleIcon or SetAttentionIcon instead.
        /// </summary>
        public void UpdateState(AttentionData data, MapObjectView target)
        {
            if (FlagsHelper.IsSet(data.AttentionType, AttentionsTypes.Achievement)
                || FlagsHelper.IsSet(data.AttentionType, AttentionsTypes.Crystals)
                || FlagsHelper.IsSet(data.AttentionType, AttentionsTypes.TradeProductBought)
                || FlagsHelper.IsSet(data.AttentionType, AttentionsTypes.CustomProductToLoad))
            {
                return;
            }

            _attentionData = data;
            SetAttentionIcon(data.AttentionType, target);
        }

        #region Private methods
        /// <summary>
        /// With no icon transform there is nothing to pulse, so the method returns without creating
        /// tweens.
        /// </summary>
        private void EnableAttentionAnimation()
        {
            if (_attentionIcon == null)
            {
                return;
            }
            // Running pulses are stopped first, so the new targets below are read from the resting
            // scale and not from a scale left mid-pulse.
            if (_attentionIconTween != null && _attentionIconTween.isValid())
            {
                DisableAttentionAnimation();
            }

            // Each pulse lasts 0.7 seconds, repeats forever and ping-pongs from the current scale:
            // a backing at 1.0 swings to 1.15 and back, and an icon at 1.0 to 1.28 and back.
            _attentionBackTween = Go.to(_attentionBack, 0.7f,
                new GoTweenConfig().scale(new Vector2(_attentionBack.localScale.x + 0.15f,
                    _attentionBack.localScale.y + 0.15f), false)
                    .setEaseType(GoEaseType.CubicIn)
                    .setIterations(-1, GoLoopType.PingPong));

            _attentionIconTween = Go.to(_attentionIcon, 0.7f,
                new GoTweenConfig().scale(new Vector2(_attentionIcon.localScale.x + 0.28f,
                    _attentionIcon.localScale.y + 0.28f), false)
                    .setEaseType(GoEaseType.CubicIn)
                    .setIterations(-1, GoLoopType.PingPong));
        }

        /// <summary>
        /// Each tween is rewound before it is destroyed. EnableAttentionAnimation reads its targets
        /// from the current localScale, so a scale left mid-pulse would shift every later pulse.
        /// </summary>
        private void DisableAttentionAnimation()
        {
            if (_attentionBackTween != null)
            {
                _attentionBackTween.restart(true);
                _attentionBackTween.destroy();
            }

            if (_attentionIconTween != null)
            {
                _attentionIconTween.restart(true);
                _attentionIconTween.destroy();
            }
        }
        #endregion

        /// <summary>
        /// Flags are tested in a fixed order, and the first one that matches dispatches its signal
        /// and returns; if none match, the generic building tap receives this view.
        /// </summary>
        public void OnShowFullPopupButtonClick()
        {
            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.Electricity))
            {
                // Only dwelling houses open the power station from an electricity badge; for other
                // building types the tap does nothing.
                if (currentTarget.MapObjectModel.MapObjectType == MapObjectintTypes.DwellingHouse)
                {
                    jGameManager.GlobalCityMapView.PowerStationView.OnMapObjectViewTap();
                }
                return;
            }

            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.CinemaAd))
            {
                jCinemaAttentionTapSignal.Dispatch();
                return;
            }

            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.CityOrderDesk))
            {
                jSignalOnCityOrderDeskAttentionTap.Dispatch();
                return;
            }

            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.OrderDesk))
            {
                // The sector id comes from the looker target that SetAttentionIcon assigned, not
                // from currentTarget.
                jSignalOnSectorsOrderDeskAttentionTap.Dispatch(CacheMonobehavior.GetCacheComponent<MapObjectLooker>().Target.MapObjectModel.SectorId);
                return;
            }
            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.Crystals))
            {
                jSignalOnCrystalAttentionTap.Dispatch(CacheMonobehavior.GetCacheComponent<MapObjectLooker>().Target.MapObjectModel);
                return;
            }
         if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.TradeProductBought))
            {
                jSignalShowTradePanel.Dispatch(false);
                return;
            }
            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.Achievement))
            {
                jSignalOnAchievementAttentionTap.Dispatch();
                return;
            }

            // Coin taps go to taxes for the city hall, to the supply panel for food supply
            // buildings, and to the house coin handler for dwelling houses; other types dispatch
            // nothing.
            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.Coin))
            {
                var type = currentTarget.MapObjectModel.MapObjectType;
                switch (type)
                {
                    case MapObjectintTypes.CityHall:
                        jSignalOnTaxesAttentionTap.Dispatch();
                        break;
                    case MapObjectintTypes.SupplyFood:
                        jSignalOnSupplyFoodAttentionTap.Dispatch(currentTarget.MapObjectModel as ISupplyFoodMapBuilding);
                        break;
                    case MapObjectintTypes.DwellingHouse:
                        jSignalOnDwellingHouseCoinAttentionTap.Dispatch(currentTarget.MapObjectModel as IDwellingHouseMapObject);
                        break;
                }
                return;
            }

            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.CustomProductToLoad))
            {
                jSignalOnSupplyFoodAttentionTap.Dispatch(currentTarget.MapObjectModel as ISupplyFoodMapBuilding);
                return;
            }

            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.ReadyForUpgrade))
            {
                // This direct cast requires the model to implement IMapBuilding, whereas the as
                // casts in the other branches pass null for models of another type.
                jSignalOnBuildingUpgradeAttentionTap.Dispatch((IMapBuilding)currentTarget.MapObjectModel);
                return;
            }
            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.QuestsAchieved))
            {
                jSignalOnQuestsBuildingQuestsAttentionTap.Dispatch(currentTarget.MapObjectModel as IQuestsBuilding);
                return;
            }

            // Achieved and available quests both open the same quests signal with the building
            // model.
            if (FlagsHelper.IsSet(currentAttentionType, AttentionsTypes.QuestsAvailable))
            {
                jSignalOnQuestsBuildingQuestsAttentionTap.Dispatch(currentTarget.MapObjectModel as IQuestsBuilding);
                return;
            }

            jSignalOnBuildingAttentionTap.Dispatch(this);
        }

        /// <summary>
        /// Runs after injection has filled the signal properties, so both listeners can be attached
        /// here.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            jSignalOnConstructControllerChangeState.AddListener(OnChangeConstractController);
            jSingalSetActiveBuildingStatesAttentionView.AddListener(OnSetActiveBuildingState);
        }

        private void OnChangeConstractController(bool isEnabled)
        {

        }

        /// <summary>
        /// The popup is changed only when its active state differs from the request, and turning it
        /// on still needs CanShortPopupBeShown. For example, with the tutorial unfinished, a true
        /// signal leaves a hidden popup hidden, but the stored true flag is used by the next
        /// SetAttentionIcon.
        /// </summary>
        private void OnSetActiveBuildingState(bool isEnabled)
        {
            if (ShortPopup.activeInHierarchy != isEnabled)
            {
                ShortPopup.SetActive(isEnabled && CanShortPopupBeShown());
            }
            IsShowAllowedBySignal = isEnabled;
        }

        /// <summary>
        /// Triggers injection setup first because this can be reached from a signal or a setter
        /// before Awake has run; the popup needs a finished tutorial and stored attention data.
        /// </summary>
        private bool CanShortPopupBeShown()
        {
            InitInjectionsIfNotYet();
            return jHardTutorial.IsTutorialCompleted && _attentionData != null;
        }

        /// <summary>
        /// Changes only whether the button reacts; the icons and their pulse keep running.
        /// </summary>
        public void SetButtonInteractability(bool isActive)
        {
            AttentionButton.interactable = isActive;
        }
    }

}
