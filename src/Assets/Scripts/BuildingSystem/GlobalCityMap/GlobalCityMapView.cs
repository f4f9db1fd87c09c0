/*
 * Mediator that binds the six fixed building views of the global sector to their map models and
 * routes shared map signals to them. PreRegister stores the global sector id and collects the
 * serialized views into an ordered list. OnRegister registers this mediator with the game manager
 * and subscribes six signals, which OnRemove unsubscribes. The init signal hands each view its
 * model. Tap, locked-attention, upgrade and build-finish signals are filtered by sector and
 * resolved to a view by object type id. Helpers switch colliders and interactability for all views
 * except one.
 */
using System.Collections.Generic;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Extensions;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.StrangeIoC;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.Engine.UI.Extensions;

using Assets.LanraRa.UI.Core.Signals;

using AllaVex.Engine.UI.Views.WorldSpaceUI;

using UnityEngine;

// ReSharper disable once CheckNamespace

namespace AllaVex.Engine.BuildingSystem.GlobalCityMap
{
    public class GlobalCityMapView : AViewMediator
    {
        /// <summary>
        /// These six scene references must all be assigned: the init handler and the lookup loops
        /// dereference them without null checks.
        /// </summary>
        [SerializeField]
        private PowerStationView _powerStationView;

        [SerializeField]
        private CasinoBuildingView _casinoBuildingView;

        [SerializeField]
        private BurgerBuildingView _burgerBuildingView;

        [SerializeField]
        private TradingShopBuildingView _tradingShopBuildingView;

        [SerializeField]
        private TradingMarketBuildingView _tradingMarketBuildingView;

        [SerializeField]
        private IntercityRoadView _intercityRoadView;

        public GlobalCityMapView()
        {
        }

        public PowerStationView PowerStationView
        {
            get { return _powerStationView; }
        }

        public CasinoBuildingView CasinoBuildingView
        {
            get { return _casinoBuildingView; }
        }

        public BurgerBuildingView BurgerBuildingView
        {
            get { return _burgerBuildingView; }
        }

        public TradingShopBuildingView TradingShopBuildingView
        {
            get { return _tradingShopBuildingView; }
        }

        public TradingMarketBuildingView TradingMarketBuildingView
        {
            get { return _tradingMarketBuildingView; }
        }

        public IntercityRoadView IntercityRoadView
        {
            get { return _intercityRoadView; }
        }

        /// <summary>
        /// Global sector id; the tap, locked-attention, upgrade and build-finish handlers drop
        /// models whose SectorId differs from it.
        /// </summary>
        public Id<IBusinessSector> BusinessSectorId { get; private set; }

        /// <summary>
        /// Fixed order of the six views; each GetView overload returns the first match in this
        /// order.
        /// </summary>
        public List<AGlobalCityBuildingView> GlobalCityBuildingViews { get; private set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public SignalOnInitGlobalCityMap jSignalOnInitGlobalCityMap { get; set; }

        [Inject]
        public SignalOnMapObjectViewTap jSignalOnMapObjectViewTap { get; set; }

        [Inject]
        public SignalOnBuldingLockedAttentionTap jSignalOnBuldingLockedAttentionTap { get; set; }

        [Inject]
        public SignalOnMapObjectUpgradedOnMap jSignalOnMapObjectUpgradedOnMap { get; set; }

        [Inject]
        public SignalOnMapObjectBuildFinished jSignalOnMapObjectBuildFinished { get; set; }

        [Inject]
        public SignalOnBuildingRepaired jSignalOnBuildingRepaired { get; set; }

        /// <summary>
        /// Fills the sector id and the view list that every handler and lookup reads.
        /// </summary>
        protected override void PreRegister()
        {
            BusinessSectorId = BusinessSectorsTypes.Global.GetBusinessSectorId();
            GlobalCityBuildingViews = new List<AGlobalCityBuildingView>
            {
                _powerStationView,
                _casinoBuildingView,
                _burgerBuildingView,
                _tradingShopBuildingView,
                _tradingMarketBuildingView,
                _intercityRoadView
            };
        }

        protected override void OnRegister()
        {
            // Registers this mediator with the game manager, which is how the trading market view
            // reaches these views through jGameManager.GlobalCityMapView.
            jGameManager.RegisterGlobalCityMapView(this);
            jSignalOnInitGlobalCityMap.AddListener(OnInitGlobalCityMap);

            jSignalOnMapObjectViewTap.AddListener(OnMapObjectViewTap);

            jSignalOnBuldingLockedAttentionTap.AddListener(OnBuldingLockedAttentionTap);

            jSignalOnMapObjectUpgradedOnMap.AddListener(OnMapObjectUpgradedOnMap);

            jSignalOnMapObjectBuildFinished.AddListener(OnMapObjectBuildingFinished);

            jSignalOnBuildingRepaired.AddListener(OnBuildingRepaired);
        }

        protected override void OnRemove()
        {
            // Removes the same six listeners that OnRegister added.
            jSignalOnInitGlobalCityMap.RemoveListener(OnInitGlobalCityMap);

            jSignalOnMapObjectViewTap.RemoveListener(OnMapObjectViewTap);

            jSignalOnBuldingLockedAttentionTap.RemoveListener(OnBuldingLockedAttentionTap);

            jSignalOnMapObjectUpgradedOnMap.RemoveListener(OnMapObjectUpgradedOnMap);

            jSignalOnMapObjectBuildFinished.RemoveListener(OnMapObjectBuildingFinished);

            jSignalOnBuildingRepaired.RemoveListener(OnBuildingRepaired);
        }

        /// <summary>
        /// Hands each building view its model; a null model makes that view log an error and
        /// deactivate itself.
        /// </summary>
        private void OnInitGlobalCityMap(IGlobalCityMap map)
        {
            _powerStationView.OnSettedOnMap(map.PowerStation);
            _casinoBuildingView.OnSettedOnMap(map.CasinoBuilding);
            _burgerBuildingView.OnSettedOnMap(map.BurgerBuilding);
            _tradingShopBuildingView.OnSettedOnMap(map.TradingShopBuilding);
            _tradingMarketBuildingView.OnSettedOnMap(map.TradingMarketBuilding);
            _intercityRoadView.OnSettedOnMap(map.IntercityRoad);

        }

        private void OnMapObjectViewTap(MapObjectView view)
        {
            // Taps on other sectors' objects are ignored, and so is a matching view that is not a
            // global building view.
            if (view.MapObjectModel.SectorId != BusinessSectorId)
            {
                return;
            }

            AGlobalCityBuildingView cityView = view as AGlobalCityBuildingView;

            if (cityView != null)
            {
                cityView.OnMapObjectViewTap();
            }
        }

        /// <summary>
        /// A locked-attention tap takes the same path as a direct tap, so a locked building opens
        /// its repair panel.
        /// </summary>
        private void OnBuldingLockedAttentionTap(IMapObject mapObject)
        {
            if (mapObject.SectorId != BusinessSectorId)
            {
                return;
            }

            var view = GetView(mapObject.ObjectTypeID);
            if (view != null)
            {
                view.OnMapObjectViewTap();
            }
        }

        private void OnMapObjectUpgradedOnMap(IMapObject mapObject)
        {
            if (mapObject.SectorId != BusinessSectorId)
            {
                return;
            }

            // Views are found by object type id, so each of the six types is expected to appear
            // once; a type with no view is ignored.
            var view = GetView(mapObject.ObjectTypeID);
            if (view != null)
            {
                view.OnMapObjectUpgraded(mapObject);
            }
        }

        private void OnMapObjectBuildingFinished(IMapObject mapObject)
        {
            if (mapObject.SectorId != BusinessSectorId)
            {
                return;
            }

            var view = GetView(mapObject.ObjectTypeID);
            if (view != null)
            {
                view.OnMapObjectBuildingFinished(mapObject);
            }
        }

        /// <summary>
        /// This handler has no sector check: it finds the view by type id alone and does not use
        /// mapID.
        /// </summary>
        private void OnBuildingRepaired(Id<IMapObjectType> typeId, Id<IMapObject> mapID)
        {
            var view = GetView(typeId);
            if (view != null)
            {
                view.OnMapObjectBuildingRepaired();
            }
        }

        /// <summary>
        /// Goes through the tap handler, so the sector check applies and the power station must
        /// already have its model; the result is the normal tap flow of camera move, then repair
        /// panel, upgrade panel or hint.
        /// </summary>
        public void GoToPowerStationPanel()
        {
            OnMapObjectViewTap(PowerStationView);
        }

        /// <summary>
        /// Linear search by map id; returns null when no view has that id.
        /// </summary>
        public AGlobalCityBuildingView GetView(Id<IMapObject> mapId)
        {
            List<AGlobalCityBuildingView> cityBuildings = GlobalCityBuildingViews;
            for (int i = 0; i < cityBuildings.Count; i++)
            {
                if (cityBuildings[i].MapId == mapId)
                {
                    return cityBuildings[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The same search, keyed by object type id.
        /// </summary>
        public AGlobalCityBuildingView GetView(Id<IMapObjectType> typeId)
        {
            List<AGlobalCityBuildingView> cityBuildings = GlobalCityBuildingViews;
            for (int i = 0; i < cityBuildings.Count; i++)
            {
                if (cityBuildings[i].ObjectTypeId == typeId)
                {
                    return cityBuildings[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Enables or disables each view's cached Collider. It skips ignoreObject, compared by
        /// reference, and views that have no collider.
        /// </summary>
        public void SetCollidersState(bool isEnabled, MapObjectView ignoreObject = null)
        {
            for (int i = 0; i < GlobalCityBuildingViews.Count; i++)
            {
                AGlobalCityBuildingView buildingView = GlobalCityBuildingViews[i];

                if (buildingView == ignoreObject)
                {
                    continue;
                }

                Collider colliderComponent = buildingView.CacheMonobehavior.GetCacheComponent<Collider>();
                if (colliderComponent != null)
                {
                    colliderComponent.enabled = isEnabled;
                }
            }
        }

        /// <summary>
        /// Makes every view except ignoreObject interactable when isBlocked is false and
        /// non-interactable when it is true.
        /// </summary>
        public void BlockAllInteractions(bool isBlocked, MapObjectView ignoreObject = null)
        {
            for (int i = 0; i < GlobalCityBuildingViews.Count; i++)
            {
                AGlobalCityBuildingView buildingView = GlobalCityBuildingViews[i];

                if (buildingView == ignoreObject)
                {
                    continue;
                }

                buildingView.SetInteractable(!isBlocked);
            }
        }
    }
}
