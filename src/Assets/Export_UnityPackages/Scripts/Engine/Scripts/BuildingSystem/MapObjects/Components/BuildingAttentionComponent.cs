/*
 * Keeps a world-space attention icon above a building in step with the troubles the building
 * reports. On init it loads a shared notification sound once, subscribes to road-connection,
 * electricity, production-slot, product-collect and sub-sector-unlock signals, and then computes
 * the icon. Every one of those handlers ends up in UpdateBuildingStatesUi. The view is taken from
 * the world-space canvas on demand in InitBeforeShow and handed back in FreeView, and
 * SignalOnAttentionViewStateChanged reports true or false to listeners as it appears or goes.
 * DisposeComponent returns the view and drops all subscriptions.
 */
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.Engine.UI.Views.WorldSpaceUI;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Utilities;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class BuildingAttentionComponent : MapObjectViewComponent
    {
        /// <summary>
        /// Dispatches true each time the view is shown or refreshed and false when a held view is
        /// freed; all its listeners are cleared on dispose.
        /// </summary>
        public Signal<bool> SignalOnAttentionViewStateChanged = new Signal<bool>();

        [Inject]  public IGameManager                                 jGameManager               { get; set; }
        [Inject]  public IConstructionController                      jConstructionController    { get; set; }
        [Inject]  public ISoundManager                                jSoundManager              { get; set; }
        [Inject]  public IWorldSpaceCanvas                            jWorldSpaceCanvas          { get; set; }
        [Inject]  public SignalOnBuildingElectricityChanged           jSignalOnBuildingElectricityChanged  { get; set; }
        [Inject]  public SignalOnMineProduceSlotStarted               jSignalOnMineProduceSlotStarted  { get; set; }
        [Inject]  public SignalFactoryProduceSlotStarted              jSignalFactoryProduceSlotStarted  { get; set; }
        [Inject]  public SignalOnMineProduceSlotFinished              jSignalOnMineProduceSlotFinished  { get; set; }
        [Inject]  public SignalFactoryProduceSlotFinished             jSignalFactoryProduceSlotFinished  { get; set; }
        [Inject]  public OnProductProduceAndCollectSignal             jOnProductProduceAndCollectSignal  { get; set; }
        [Inject]  public ISectorStatusUtil                            jSectorStatusUtil         { get; set; }
        [Inject]  public SignalOnSubSectorUnlocked                    jSignalOnSubSectorUnlocked  { get; set; }

        public BuildingStatesAttentionView AttentionView    { get; set; }

        /// <summary>
        /// Static, so one clip is shared by every instance; the first component initialized loads
        /// it and later ones reuse it.
        /// </summary>
        private static AudioClip _buildingNotificationSound;

        private static string BuildingNotificationSoundName => "app_notification_icon";

        /// <summary>
        /// The icon is computed only after the listeners are attached, so a change arriving right
        /// after init is not missed.
        /// </summary>
        public override void InitializeComponent(MapObjectView target)
        {
            base.InitializeComponent(target);
            if (_buildingNotificationSound == null)
                _buildingNotificationSound = jSoundManager.LoadSfx(BuildingNotificationSoundName);

            if (TargetModel != null)
                TargetModel.EventOnBuildingRoadConnectionChanged.AddListener(UpdateStateIfNeed);
            AddListeners();
            UpdateBuildingStatesUi();
        }

        private void AddListeners()
        {
            // This signal passes a map object and a bool, so it binds to the two-argument
            // overload, which ignores the bool.
            jSignalOnBuildingElectricityChanged.AddListener(UpdateStateIfNeed);
            jSignalFactoryProduceSlotStarted.AddListener(OnProductionBuildingProduceSlotStarted);
            jSignalOnMineProduceSlotStarted.AddListener(OnProductionBuildingProduceSlotStarted);
            jSignalFactoryProduceSlotFinished.AddListener(OnProductionBuildingProduceSlotFinished);
            jSignalOnMineProduceSlotFinished.AddListener(OnProductionBuildingProduceSlotFinished);
            jOnProductProduceAndCollectSignal.AddListener(OnProductProduceAndCollect);

            jSignalOnSubSectorUnlocked.AddListener(OnSubSectorUnlocked);
        }

        private void RemoveListeners()
        {
            jSignalOnBuildingElectricityChanged.RemoveListener(UpdateStateIfNeed);
            jSignalFactoryProduceSlotStarted.RemoveListener(OnProductionBuildingProduceSlotStarted);
            jSignalOnMineProduceSlotStarted.RemoveListener(OnProductionBuildingProduceSlotStarted);
            jSignalFactoryProduceSlotFinished.RemoveListener(OnProductionBuildingProduceSlotFinished);
            jSignalOnMineProduceSlotFinished.RemoveListener(OnProductionBuildingProduceSlotFinished);
            jOnProductProduceAndCollectSignal.RemoveListener(OnProductProduceAndCollect);

            jSignalOnSubSectorUnlocked.RemoveListener(OnSubSectorUnlocked);
            // Outside subscribers to this component's own signal are dropped too, so none stay
            // attached after dispose.
            SignalOnAttentionViewStateChanged.RemoveAllListeners();
            SignalOnAttentionViewStateChanged.RemoveAllOnceListeners();
        }

        public override void DisposeComponent()
        {
            if (AttentionView != null)
            {
                // FreeObject is called directly rather than FreeView, so no false dispatch is sent
                // and the IsLocked guard does not apply.
                AttentionView.FreeObject();
                AttentionView = null;
            }

            if (TargetModel != null)
                TargetModel.EventOnBuildingRoadConnectionChanged.RemoveListener(UpdateStateIfNeed);
            RemoveListeners();

            base.DisposeComponent();
        }

        private void UpdateStateIfNeed(IMapObject mapObject)
        {
            // These signals are global and reach every building's component, so only events for
            // this building's MapId trigger a refresh.
            if (mapObject.MapID == Target.MapId)
            {
                UpdateBuildingStatesUi();
            }
        }

        private void UpdateStateIfNeed(IMapObject mapObject, bool state)
        {
            UpdateStateIfNeed(mapObject);
        }

        private void OnProductionBuildingProduceSlotStarted(Id<IMapObject> id)
        {
            // The refresh runs for any building's slot start, before the id check; the work effect
            // is shown only for this building and only when nothing is waiting to be collected.
            UpdateBuildingStatesUi();
            if (Target.MapObjectModel is IProductionBuilding productionBuilding &&
                id == Target.MapId && !productionBuilding.HasProductsToCollect)
            {
                Target.VFXComponent.ShowWorkInProgressEffect();
            }
        }
        
        /// <summary>
        /// Unlike the start handler, the refresh here is limited to this building.
        /// </summary>
        private void OnProductionBuildingProduceSlotFinished(Id<IMapObject> id)
        {
            if (id == Target.MapId)
            {
                UpdateBuildingStatesUi();
                Target.VFXComponent.HideWorkInProgressEffect();
            }
        }
        
        private void OnProductProduceAndCollect(IMapObject mapObject, Id<Product> productId, int productCount)
        {
            // This refresh also runs for every building. The effect is shown again only for this
            // building and only if it is still producing after the collect.
            UpdateBuildingStatesUi();
            if (mapObject.MapID == Target.MapId)
            {
                if(Target.MapObjectModel is IProductionBuilding productionBuilding && productionBuilding.IsProduced())
                    Target.VFXComponent.ShowWorkInProgressEffect();
            }
        }
        
        /// <summary>
        /// Does nothing when attention is not allowed; in that case InitBeforeShow has already
        /// freed any held view.
        /// </summary>
        public void SetCustomSupplyIcon(Sprite sprite)
        {
            if (InitBeforeShow())
            {
                AttentionView.SetCustomSupplyIcon(sprite);
            }
        }

        private  void OnSubSectorUnlocked()
        {
            UpdateBuildingStatesUi();
        }
        
        public  void UpdateBuildingStatesUi()
        {
            // Before init, or after the target is gone, there is nothing to draw on.
            if (Target == null)
                return;

            // Non-buildings and supply-food, trading-market and museum buildings never get an icon
            // from this path, and any view they hold is left untouched.
            if (!(Target.MapObjectModel is IMapBuilding mapBuilding) ||
                mapBuilding is ISupplyFoodMapBuilding || mapBuilding is ITradingMarketBuilding || mapBuilding is IMuseumBuilding)
            {
                return;
            }

            AttentionData attentionData = mapBuilding.GetTroubles();
            if (attentionData.AttentionType != AttentionsTypes.None)
            {
                // If showing is not allowed, InitBeforeShow has already freed the view, so
                // returning here is enough.
                if (!InitBeforeShow())
                    return;

                AttentionView.Show();
                AttentionView.UpdateState(attentionData, Target);
                SignalOnAttentionViewStateChanged.Dispatch(true);
            }
            else
            {
                // Without force, a locked building keeps its current view, so its icon persists
                // even when there are no troubles.
                FreeView();
            }
        }

        /// <summary>
        /// Returns whether AttentionView is usable. It creates the view only when none is held, so
        /// the sound plays once per appearance and not on every refresh.
        /// </summary>
        private bool InitBeforeShow()
        {
            if (!IsAttentionCanBeShown())
            {
                if (AttentionView != null)
                    FreeView();
                return false;
            }

            if (AttentionView == null)
            {
                AttentionView = jWorldSpaceCanvas.GetAttentionView();
                jSoundManager.PlaySfxSingle(_buildingNotificationSound);
            }

            return true;
        }

        public void ShowIcon(AttentionsTypes type)
        {
            if (InitBeforeShow())
            {
                AttentionView.ShowSimpleIcon(type, Target);
                SignalOnAttentionViewStateChanged.Dispatch(true);
            }
        }

        /// <summary>
        /// Passing force skips the IsLocked guard. False is dispatched only when a view was
        /// actually held and removed.
        /// </summary>
        public void FreeView(bool force = false)
        {
            if (Target != null)
            {
                if(Target.MapObjectModel is IMapBuilding mapBuilding && !force && mapBuilding.IsLocked)
                    return;
            }

            if (AttentionView != null)
            {
                jWorldSpaceCanvas.RemoveBuildingStatesAttentionView(AttentionView);
                AttentionView = null;
                SignalOnAttentionViewStateChanged.Dispatch(false);
            }
        }

        /// <summary>
        /// Any one of these conditions hides attention. For example, a target with MapId 0 or
        /// below, a road, an unfinished building, friend mode or active build mode all return
        /// false. A locked sector hides everything except the headquarters.
        /// </summary>
        protected bool IsAttentionCanBeShown()
        {
            if (jGameManager.IsFriendMode)
                return false;
            if (Target == null || Target.MapObjectModel == null)
                return false;

            if (!Target.MapObjectModel.IsConstructed || Target.MapId.Value <= 0)
                return false;

            if (Target.MapObjectModel is IRoad)
                return false;
            if (jConstructionController.IsBuildModeEnabled)
                return false;
            if (jSectorStatusUtil.IsSectorLocked(Target) && !jSectorStatusUtil.IsHeadQuarter(Target.MapObjectModel))
                return false;

            return true;
        }
    }
}
