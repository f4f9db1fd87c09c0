/*
 * Drives the world-space effects shown over one map object. These are the work-in-progress and
 * downtime indicators of production buildings, plus speed-up, upgrade and satisfaction effects.
 * Effect items come from the world-space canvas on first use and are held in properties. The
 * component listens to the model's build start and finish events, the attention component, map
 * init, construction mode changes, product collection and level-up. Build mode, a started build
 * and an active attention view hide the production indicators. Most other events recompute them
 * through UpdatePoductionBuildingState. Showing one production indicator hides the other.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.Engine.UI;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class MapObjectsVFXComponent  :  MapObjectViewComponent
    {
        [Inject]
        public IPlayerProfile								jPlayerProfile			{ get; set; }

        [Inject]
        public IUserLevelsData								jUserLevelsData			{ get; set; }

        [Inject]
        public IWorldSpaceCanvas							jWorldSpaceCanvas		{ get; set; }

        [Inject]
        public SignalOnInitMap								jSignalOnInitMap		{ get; set; }

        [Inject]
        public SignalOnConstructControllerChangeState		jSignalOnConstructControllerChangeState			{ get; set; }

        [Inject]
        public IConstructionController						jConstructionController							{ get; set; }

		[Inject]
		public OnProductProduceAndCollectSignal				jOnProductProduceAndCollectSignal	{ get; set; }

		[Inject]
		public UserLevelUpSignal							jUserLevelUpSignal					{ get; set; }

        /// <summary>
        /// This is held from GetWorkInProgressItem until HideWorkInProgressEffect stops it and
        /// drops the reference, so the next show fetches a new item. The downtime effect follows
        /// the same pattern.
        /// </summary>
        private WorkInProgressEffect        				WorkInProgressEffect				{get;set;}

        private BuildingSpeedUpEffect       				BuildingSpeedUpEffect				{get;set;}

        private BuildingUpgradeEffect       				BuildingUpgradeEffect				{get;set;}

		/// <summary>
		/// This keeps IsSatisfied between calls so OnLevelUp can play it later. DisposeComponent
		/// returns it with FreeObject.
		/// </summary>
		private BuildingSatisfactionChangeEffect			BuildingSatisfactionChangeEffect	{get;set;}

		private BuildingDowntimeEffect						DowntimeEffect						{ get; set; }

        private BuildingAttentionComponent					_attentionComponent;

        public override void InitializeComponent(MapObjectView target)
        {
            base.InitializeComponent(target);

            // subscribe for change building state
            if(TargetModel != null)
            {
                TargetModel.EventOnMapObjectBuildStarted.AddListener(OnMapObjectBuildingStarted);
                TargetModel.EventOnMapObjectBuildFinished.AddListener(OnMapObjectBuildingFinished);
            }
            

            _attentionComponent     =   Target.AttentionComponent;
            if(_attentionComponent != null)
            {
                _attentionComponent.SignalOnAttentionViewStateChanged.AddListener(OnAttenitionViewStateChanged);
            }

            jSignalOnInitMap.AddListener(OnCityMapInit);

            jSignalOnConstructControllerChangeState.AddListener(OnChangeConstractController);

            jOnProductProduceAndCollectSignal.AddListener(OnProductCollect);

			jUserLevelUpSignal.AddListener(OnLevelUp);

            if(jConstructionController != null)
            {
                OnChangeConstractController(jConstructionController.IsBuildModeEnabled);
            }
        }

		private void OnLevelUp(LevelUpStructure obj)
		{
            // This replays a satisfied effect that was held back by the level gate. For example,
            // with LevelToOpenHappiness 5, ShowSatisfactionIndicator(true) at level 4 only stores
            // the flag. The level-up signal that arrives when the profile reports level 5 plays
            // it.
            if(BuildingSatisfactionChangeEffect != null &&
               BuildingSatisfactionChangeEffect.IsSatisfied &&
               !BuildingSatisfactionChangeEffect.IsPlaying )
            {
                if(jPlayerProfile.CurrentLevelData.CurrentLevel >= jUserLevelsData.LevelToOpenHappiness)
                {
                    BuildingSatisfactionChangeEffect.Play();
                }
            }
		}

        private void OnProductCollect(IMapObject mapObj, Id<Product> productId, int productQty)
        {
            // The collect signal is global; comparing with this target's model keeps other
            // objects' collections out.
            if(mapObj == Target.MapObjectModel)
            {
                UpdatePoductionBuildingState();
            }
        }

        private void OnChangeConstractController(bool isEnabled)
        {
            // Target is null after disposal.
            if(Target == null)
            {
                return;
            }

            if(isEnabled)
            {
                HideProductionState();
            }
            else
            {
                UpdatePoductionBuildingState();
            }
        }

        public override void DisposeComponent()
        {
            // Both production indicators are stopped before the references they use are cleared by
            // the base dispose.
            HideProductionState();

            if(TargetModel != null)
            {
                TargetModel.EventOnMapObjectBuildStarted.RemoveListener(OnMapObjectBuildingStarted);
                TargetModel.EventOnMapObjectBuildFinished.RemoveListener(OnMapObjectBuildingFinished);
            }
            

            jSignalOnInitMap.RemoveListener(OnCityMapInit);
            jSignalOnConstructControllerChangeState.RemoveListener(OnChangeConstractController);
            jOnProductProduceAndCollectSignal.RemoveListener(OnProductCollect);
            jUserLevelUpSignal.RemoveListener(OnLevelUp);

            if(_attentionComponent != null)
            {
                _attentionComponent.SignalOnAttentionViewStateChanged.RemoveListener(OnAttenitionViewStateChanged);
                _attentionComponent     =   null;
            }

			// Only the satisfaction effect is returned with FreeObject. The work-in-progress and
			// downtime items are stopped above, and the speed-up and upgrade items are left as
			// they are.
			if(BuildingSatisfactionChangeEffect != null)
			{
				BuildingSatisfactionChangeEffect.FreeObject();
				BuildingSatisfactionChangeEffect		= null;
			}

            base.DisposeComponent();
        }

        public void ShowWorkInProgressEffect()
        {
            // Hiding downtime first keeps the two production indicators exclusive;
            // ShowDowntimeEffect does the reverse.
            HideDowntimeEffect();

            if(WorkInProgressEffect == null)
            {
                // The canvas may hand back null, in which case nothing is shown.
                WorkInProgressEffect 					=   jWorldSpaceCanvas.GetWorkInProgressItem();
            }

            if(WorkInProgressEffect != null)
            {
                // The target is set on every show, because the held item is reused until hidden.
                WorkInProgressEffect.SetTarget(Target);
                WorkInProgressEffect.Play();
            }
            

        }

        public void HideWorkInProgressEffect()
        {
            if(WorkInProgressEffect != null)
            {
                WorkInProgressEffect.Stop();
                WorkInProgressEffect                    =   null;
            }
        }

        public void ShowSpeedUpEffect()
        {
            ThrowExceptionIfNotInitilized();

            if(BuildingSpeedUpEffect == null)
            {
                BuildingSpeedUpEffect                   =   jWorldSpaceCanvas.GetSpeedFxItem();
            }

            if(BuildingSpeedUpEffect != null)
            {
                BuildingSpeedUpEffect.SetTarget(Target);
                BuildingSpeedUpEffect.Play();
            }
            
        }

        public void ShowUpgradeFxEffect()
        {
            ThrowExceptionIfNotInitilized();

            if(BuildingUpgradeEffect == null)
            {
                BuildingUpgradeEffect                   =   jWorldSpaceCanvas.GetUpgradeFxItem();
            }

            if(BuildingUpgradeEffect != null)
            {
                BuildingUpgradeEffect.SetTarget(Target);
                BuildingUpgradeEffect.Play();
            }
        }

        public void ShowSatisfactionIndicator(bool isSatisfied)
        {
            ThrowExceptionIfNotInitilized();

            // we need to check if sturcture is constructed
            // to no show vfx while this structure is under construction
            if(!Target.MapObjectModel.IsConstructed)
            {
                return;
            }

            if(BuildingSatisfactionChangeEffect == null)
            {
                BuildingSatisfactionChangeEffect        =   jWorldSpaceCanvas.GetSatisfactionChangeItem();
            }

            if(BuildingSatisfactionChangeEffect != null)
            {
                // The flag and target are stored even when the level gate below blocks playback,
                // which lets OnLevelUp play the effect later.
                BuildingSatisfactionChangeEffect.IsSatisfied    =   isSatisfied;
                BuildingSatisfactionChangeEffect.SetTarget(Target);

                if(jPlayerProfile.CurrentLevelData.CurrentLevel >= jUserLevelsData.LevelToOpenHappiness)
                {
                    BuildingSatisfactionChangeEffect.Play();
                }
            }
        }

        public void ShowDowntimeEffect()
        {
            ThrowExceptionIfNotInitilized();

            HideWorkInProgressEffect();

            if(DowntimeEffect == null)
            {
                DowntimeEffect               =   jWorldSpaceCanvas.GetDowntimeItem();
            }

            if(DowntimeEffect != null)
            {
                DowntimeEffect.SetTarget(Target);
                DowntimeEffect.Play();
            }

        }

        public void HideDowntimeEffect()
        {
            if(DowntimeEffect != null)
            {
                DowntimeEffect.Stop();
                DowntimeEffect                          =   null;
            }
        }
        #region Private Methods
        /// <summary>
        /// The checks run in order. An unconstructed object, a model that is not a production
        /// building or a building that is not functional changes nothing. Products waiting to be
        /// collected also leave things as they are. Otherwise an empty production shows downtime
        /// and anything else shows work in progress. Each early return keeps any indicator already
        /// shown.
        /// </summary>
        private void UpdatePoductionBuildingState()
        {
            // update Downtime Icon
            if(Target == null || !Target.MapObjectModel.IsConstructed)
            {
                return;
            }

            IProductionBuilding     productionBuilding      =   Target.MapObjectModel as IProductionBuilding;

            // objects is not null and functional
            if(productionBuilding == null || !productionBuilding.IsFunctional())
            {
                return;
            }

            // to collect Produces
            if(productionBuilding.HasProductsToCollect)
            {
                return;
            }

            if(productionBuilding.IsProductionEmpty)
            {
                ShowDowntimeEffect();
            }
            else
            {
                ShowWorkInProgressEffect();
            }
        }

        private void HideProductionState()
        {
            HideWorkInProgressEffect();
            HideDowntimeEffect();
        }

        #endregion Private Methods

        #region Build Managment

        protected virtual void OnMapObjectBuildingStarted(IMapObject mapObject)
        {
            HideProductionState();
        }



        private void OnAttenitionViewStateChanged(bool state)
        {
            // While the attention view is active, the production indicators are hidden. When it
            // closes they are recomputed, not restored.
            if(state)
            {
                HideProductionState();
            }
            else
            {
                UpdatePoductionBuildingState();
            }
        }


        protected virtual void OnMapObjectBuildingFinished(IMapObject mapObject)
        {
            // show VFX for speedup or upgrade
            if(mapObject.IsSkipped)
            {
                ShowSpeedUpEffect();
            }
            else if(!(Target.MapObjectModel is IRoad))
            {
                ShowUpgradeFxEffect();
            }

            // The flag is cleared on the model after use, so the next finished build is not taken
            // for a skipped one.
            mapObject.IsSkipped     =   false;

            UpdatePoductionBuildingState();
        }

        #endregion Build Managment

		private void OnCityMapInit(ICityMap map)
        {
            // Map init stops only the work-in-progress indicator; the downtime indicator stays.
            HideWorkInProgressEffect();
        }
    }
}
