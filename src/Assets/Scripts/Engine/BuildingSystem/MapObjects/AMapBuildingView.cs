/*
 * Presents a building placed on the city map. It extends the generic map object view with tap
 * routing and two indicators: an attention marker and an upgrade-availability arrow. OnSettedOnMap
 * stores the model as IMapBuilding, and most members then read MapBuildingModel, so that call has
 * to come first. AddListeners subscribes to game signals and RemoveListeners drops the same set.
 * Nearly every handler ends in ShowIndicators, which re-evaluates both indicators from the model,
 * the player level and the UI state. Taps are routed by lock state to a hint, a repair panel or
 * the OnBuildingTap hook.
 */
using Assets.Scripts.Engine.UI.Views.UpgradePanel;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// Abstract base for building views. Subclasses supply OnBuildingTap and may override the
    /// attention and tap hooks.
    /// </summary>
    public abstract class AMapBuildingView : MapObjectView
    {
        [Inject]
        public SignalOnBuildingAttentionTap jSignalOnBuildingAttentionTap { get; set; }

        [Inject]
        public SignalOnBuildingUpgradeAttentionTap jSignalOnBuildingUpgradeAttentionTap { get; set; }

        [Inject]
        public SignalOnMovedMapObjectOnServer jSignalOnMovedMapObjectOnServer { get; set; }

        [Inject]
        public SignalOnMapObjectBuildStarted jSignalOnMapObjectBuildStarted { get; set; }

        [Inject]
        public SignalBuildFinishVerificated jSignalBuildFinishVerificated { get; set; }

        [Inject]
        public SignalOnMapBuildingsUpgradeStarted jSignalOnMapBuildingsUpgradeStarted { get; set; }

        [Inject]
        public SignalOnMapBuildingUpgradeVerificated jSignalOnMapBuildingUpgradeVerificated { get; set; }

        [Inject]
        public SignalOnProductsStateChanged jSignalOnProductsStateChanged { get; set; }

        /// <summary>
        /// A building inside a locked sub-sector cannot be moved, even when the base view would
        /// allow it.
        /// </summary>
        public override bool IsMovable
        {
            get { return base.IsMovable && !MapBuildingModel.IsObjectInLockedSubSector(); }
        }

        public IMapBuilding MapBuildingModel { get; private set; }


        /// <summary>
        /// The as cast leaves MapBuildingModel null for a model that is not an IMapBuilding.
        /// IsMovable, the tap path and the attention checks all dereference it, so only building
        /// models belong here.
        /// </summary>
        public override void OnSettedOnMap(IMapObject model)
        {
            base.OnSettedOnMap(model);

            MapBuildingModel = model as IMapBuilding;
        }

        /// <summary>
        /// Each AddListener here has a matching RemoveListener in RemoveListeners. Adding a signal
        /// to one list without the other leaves a handler subscribed after the view is released, or
        /// never attached.
        /// </summary>
        protected override void AddListeners()
        {
            base.AddListeners();
            jSignalOnConstructControllerChangeState.AddListener(OnConstractControllerChangeStateSignal);
            jSignalPreloaderCloudHideEnded.AddListener(OnPreloaderCloudHideEnded);
            jSignalOnBuildingAttentionTap.AddListener(OnBuildingAttentionTap);
            jSignalOnBuildingUpgradeAttentionTap.AddListener(OnMapBuildingUpgradeAttentionTap);
            jSignalOnMovedMapObjectOnServer.AddListener(OnMovedMapObjectOnServer);
            jSignalOnMapObjectBuildStarted.AddListener(OnMapObjectBuildStarted);
            jSignalBuildFinishVerificated.AddListener(OnBuildFinishVerificated);
            jSignalOnMapBuildingsUpgradeStarted.AddListener(OnMapBuildingsUpgradeStarted);
            jSignalOnMapBuildingUpgradeVerificated.AddListener(OnMapBuildingUpgradeVerificated);
            jSignalOnBuildingRepaired.AddListener(OnBuildingRepaired);
            jUserLevelUpSignal.AddListener(OnUserLevelUp);
            jSignalOnFinishTutorial.AddListener(OnFinishTutorial);
            jSignalOnProductsStateChanged.AddListener(OnProductsStateChanged);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            jSignalOnConstructControllerChangeState.RemoveListener(OnConstractControllerChangeStateSignal);
            jSignalPreloaderCloudHideEnded.RemoveListener(OnPreloaderCloudHideEnded);
            jSignalOnBuildingAttentionTap.RemoveListener(OnBuildingAttentionTap);
            jSignalOnBuildingUpgradeAttentionTap.RemoveListener(OnMapBuildingUpgradeAttentionTap);
            jSignalOnMovedMapObjectOnServer.RemoveListener(OnMovedMapObjectOnServer);
            jSignalOnMapObjectBuildStarted.RemoveListener(OnMapObjectBuildStarted);
            jSignalBuildFinishVerificated.RemoveListener(OnBuildFinishVerificated);
            jSignalOnMapBuildingsUpgradeStarted.RemoveListener(OnMapBuildingsUpgradeStarted);
            jSignalOnMapBuildingUpgradeVerificated.RemoveListener(OnMapBuildingUpgradeVerificated);
            jSignalOnBuildingRepaired.RemoveListener(OnBuildingRepaired);
            jUserLevelUpSignal.RemoveListener(OnUserLevelUp);
            jSignalOnFinishTutorial.RemoveListener(OnFinishTutorial);
            jSignalOnProductsStateChanged.RemoveListener(OnProductsStateChanged);
        }

        /// <summary>
        /// Returns early while this view is selected. Otherwise it focuses the camera and then
        /// takes the first matching branch: a locked sub-sector shows a hint, a locked building
        /// opens the repair panel, and a building that needs no road or is connected to the general
        /// road reaches OnBuildingTap.
        /// </summary>
        public override void OnMapObjectViewTap()
        {
            base.OnMapObjectViewTap();

            if (SelectComponent.IsSelected)
            {
                return;
            }

            jCamera.FocusOnMapObject(MapBuildingModel);

            if (MapBuildingModel.IsObjectInLockedSubSector())
            {
                HintOverObjectUI hintUI = jWorldSpaceCanvas.GetHintOverOject();
                hintUI.Init(this, Singleton<LocalizationMLS>.Instance.GetText("HINT_UNLOCK_SUBSECTOR_FIRST", true));
            }
            else if (MapBuildingModel.IsLocked)
            {
                OnLockedBuildingTap();
            }
            else if (MapObjectModel.IsNeedRoad == false
                     || (MapObjectModel.IsNeedRoad && MapObjectModel.IsConnectedToGeneralRoad))
            {
                OnBuildingTap();
            }
        }

        protected virtual void ShowAttentionIfNeeded()
        {
            if (AttentionComponent == null)
            {
                return;
            }

            // Friend mode, visible preloader clouds and a locked sub-sector all release the
            // attention view instead of updating it.
            if (jGameManager.IsFriendMode || jUIManager.IsPreloaderCloudsActive ||
                MapBuildingModel.IsObjectInLockedSubSector())
            {
                AttentionComponent.FreeView(true);
                return;
            }

            AttentionComponent.UpdateBuildingStatesUi();
        }

        /// <summary>
        /// Filters broadcast object signals by MapId, so only the view of the affected object
        /// refreshes.
        /// </summary>
        protected virtual void ShowAttentionIfNeeded(IMapObject obj)
        {
            if (MapId != obj.MapID)
            {
                return;
            }

            ShowAttentionIfNeeded();
        }

        /// <summary>
        /// Leaves the arrow untouched when the model is neither a dwelling house nor a building.
        /// </summary>
        private void RefreshUpgradeAbilityArrow()
        {
            if (UpgradeAbilityComponent == null)
            {
                return;
            }

            var dwellingHouse = MapObjectModel as IDwellingHouseMapObject;
            var building = MapObjectModel as IMapBuilding;

            // The dwelling house cast is tried first. A model implementing both interfaces
            // therefore uses CanBeUpgraded and skips the unlock data.
            if (dwellingHouse != null)
            {
                if (dwellingHouse.CanBeUpgraded)
                {
                    UpgradeAbilityComponent.ShowIcon();
                }
                else
                {
                    UpgradeAbilityComponent.HideIcon();
                }
            }
            else if (building != null)
            {
                // Looks up the requirements for the next level. Null unlock data, meaning no entry
                // for Level + 1, hides the arrow.
                var unlockData = jBuildingsUnlockData.GetUnlockData(building.ObjectTypeID, building.Level + 1);
                if (unlockData != null)
                {
                    // Only the first user-level condition is read; other condition types are
                    // ignored, and a missing one counts as satisfied. Example: a required level of
                    // 10 with the player at 9 hides the arrow, while at level 10 it shows.
                    var unlockCondition =
                        unlockData.UnlockConditions.Find(condition => condition as IUserLevelAchivedCondition != null)
                            as IUserLevelAchivedCondition;

                    bool levelIsOk = false;

                    if (unlockCondition != null)
                    {
                        if (unlockCondition.UserLevelToAchive <= jPlayerProfile.CurrentLevelData.CurrentLevel)
                        {
                            levelIsOk = true;
                        }
                    }
                    else
                    {
                        levelIsOk = true;
                    }

                    // Both the model's IsUpgradable flag and the level check must pass for the
                    // arrow to show.
                    if (building.IsUpgradable && levelIsOk != false)
                    {
                        UpgradeAbilityComponent.ShowIcon();
                    }
                    else
                    {
                        UpgradeAbilityComponent.HideIcon();
                    }
                }
                else
                {
                    UpgradeAbilityComponent.HideIcon();
                }
            }
        }

        /// <summary>
        /// Opens the repair panel initialised with this building's model.
        /// </summary>
        protected virtual void OnLockedBuildingTap()
        {
            RepairBuildingPanel panel =
                UIManager.GetPanel<RepairBuildingPanel>();
            panel.Init(MapBuildingModel);
            panel.Show();
        }

        /// <summary>
        /// Empty hook, reached from OnMapObjectViewTap only for unlocked buildings that are
        /// road-reachable or need no road.
        /// </summary>
        protected virtual void OnBuildingTap()
        {
        }

        /// <summary>
        /// Focuses the camera and opens the upgrade panel with the model as its argument.
        /// </summary>
        protected virtual void OnUpgradeAttentionTap()
        {
            jCamera.FocusOnMapObject(MapObjectModel);
            jUIManager.ShowPanel<UpgradePanelView>(MapObjectModel);
        }

        private void ShowIndicators()
        {
            ShowAttentionIfNeeded();
            RefreshUpgradeAbilityArrow();
        }

        /// <summary>
        /// The null checks cover views built without one of the two components.
        /// </summary>
        private void RemoveIndicators()
        {
            if (AttentionComponent != null)
                AttentionComponent.FreeView(true);
            if (UpgradeAbilityComponent != null)
                UpgradeAbilityComponent.FreeView(true);
        }

        #region Signals

        /// <summary>
        /// True releases both indicators; false rebuilds them.
        /// </summary>
        private void OnConstractControllerChangeStateSignal(bool state)
        {
            if (state)
                RemoveIndicators();
            else
                ShowIndicators();
        }

        private void OnPreloaderCloudHideEnded()
        {
            ShowIndicators();
        }

        /// <summary>
        /// The attention signal reaches every building view. Only the view the marker targets
        /// reacts, by replaying the normal tap path.
        /// </summary>
        private void OnBuildingAttentionTap(BuildingStatesAttentionView obj)
        {
            if (obj.CurrentTarget != this)
            {
                return;
            }

            OnMapObjectViewTap();
        }

        /// <summary>
        /// Matched by MapId rather than by view reference, unlike the attention tap.
        /// </summary>
        private void OnMapBuildingUpgradeAttentionTap(IMapBuilding building)
        {
            if (MapId != building.MapID)
            {
                return;
            }

            OnUpgradeAttentionTap();
        }

        /// <summary>
        /// After a move, only the attention marker is refreshed, and only for the moved object.
        /// </summary>
        private void OnMovedMapObjectOnServer(IMapObject obj)
        {
            ShowAttentionIfNeeded(obj);
        }

        /// <summary>
        /// This handler and those below it up to OnFinishTutorial ignore their argument. Every
        /// subscribed building view therefore refreshes both indicators whenever any object
        /// changes. A level-up matters because the player level feeds the arrow's level check.
        /// </summary>
        private void OnMapObjectBuildStarted(IMapObject obj)
        {
            ShowIndicators();
        }

        private void OnBuildFinishVerificated(IMapObject obj)
        {
            ShowIndicators();
        }

        private void OnMapBuildingsUpgradeStarted(IMapBuilding obj)
        {
            ShowIndicators();
        }

        private void OnMapBuildingUpgradeVerificated(IMapBuilding obj)
        {
            ShowIndicators();
        }

        private void OnBuildingRepaired(Id<IMapObjectType> objectType, Id<IMapObject> id)
        {
            ShowIndicators();
        }

        private void OnUserLevelUp(LevelUpStructure obj)
        {
            ShowIndicators();
        }

        private void OnFinishTutorial()
        {
            ShowIndicators();
        }

        /// <summary>
        /// Product changes refresh only the attention marker and leave the upgrade arrow as it was.
        /// </summary>
        private void OnProductsStateChanged(System.Collections.Generic.Dictionary<Id<Product>, int> products)
        {
            ShowAttentionIfNeeded();
        }

        #endregion
    }
}
