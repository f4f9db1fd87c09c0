/*
 * Serves pooled world-space UI for map objects: attention markers, construction progress bars,
 * locked sub-sector bars, one-shot building effects, area highlight particles and upgrade icons.
 * Each Get method takes an item from an ItemContainer or an injected pool, usually reparents it
 * and resets its local scale, and hands it to the caller. The caller gives it back through
 * FreeObject or the matching Remove method. Awake seeds the containers, and Start binds the two
 * pools and subscribes to the map init signal. Attention views and progress bars are also tracked
 * in lists so their sibling order can follow each target's IsoDepth, with attention reordering
 * deferred to LateUpdate.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.Engine.UI.Views.WorldSpaceUI;
using AllaVex.Engine.UI.Components;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace AllaVex.Engine.UI
{
    public class WorldSpaceCanvas : View, IWorldSpaceCanvas
    {
        public BuildingDowntimeEffect BuildingDowntimePrefab;
        public WorkInProgressEffect WorkInProgressEffectPrefab;
        public BuildingSpeedUpEffect BuildingSpeedUpEffectPrefab;
        public BuildingUpgradeEffect BuildingUpgradeEffectPrefab;
        public BuildingSatisfactionChangeEffect BuildingSatisfactionChangePrefab;
        public RoadFinishedEffect RoadFinishedEffectPrefab;
        public SubSectorUnlockEffect SubSectorUnlockEffectPrefab;
        public UpgradeAbilityView UpgradeAbilityViewPrefab;

        public BuildingStatesAttentionView BuildingStatesAttentionPrefab;
        public ConstractionProgressBar ConstractionProgressBarPrefab;
        public SubSectorUI LockedSubSubSectorPrefab;
        public NonPlayableBuildUI NonPlayableBuildPrefab;
        public HintOverObjectUI HintOverObjectPrefab;
        
        public AoeHiglightParticle HappinessHiglightParticle;
        public AoeHiglightParticle EnergyiglightParticle;
        public AoeHiglightParticle SupplyHighlightParticle;
        public MapObjectLooker StartRoadTile;
        public MapObjectLooker EndRoadTile;
        public ItemContainer Container;
        
        public ItemContainer DowntimeItemContainer;
        public ItemContainer SpeedUpEffectItemContainer;
        public ItemContainer UpgradeEffectItemContainer;
        public ItemContainer SatisfactionItemContainer;
        public ItemContainer RoadFinishItemContainer;
        public ItemContainer UnlockedSubSectorItemContainer;
        public ItemContainer WorkInProgressEffectContainer;
        public ItemContainer NonPlayableBuildsContainer;
        public ItemContainer HintOverObjectsContainer;
        public ItemContainer LockedSubSectorsContainer;
        public ItemContainer HappinessParticlesContainer;
        public ItemContainer SupplyParticlesContainer;
        public ItemContainer EnergyParticlesContainer;
        public ItemContainer UpgradeAbilityContainer;
        
        /// <summary>
        /// Exposed read-only through ReadyProudctsController and not otherwise used by this class.
        /// </summary>
        [SerializeField] private ReadyProductsIndicator _readyProudctsController;

        /// <summary>
        /// Parent of every progress bar, so the sibling indices set by OrderProgressBars are
        /// relative to this transform.
        /// </summary>
        [SerializeField] private Transform _progressBarContainer;

        /// <summary>
        /// Set by GetAttentionView and consumed by LateUpdate, so any number of additions in one
        /// frame costs a single sort.
        /// </summary>
        private bool _buildingAttentionAdded = false;

        /// <summary>
        /// Holds only bars handed out by GetConstractionProgressBar; entries leave through
        /// RemoveConstractionProgressBar or are pruned during ordering once destroyed or
        /// target-less.
        /// </summary>
        private readonly List<ConstractionProgressBar> _activeConstractionProgressBars = new List<ConstractionProgressBar>();
        /// <summary>
        /// Same contract as the progress bar list, for views handed out by GetAttentionView.
        /// </summary>
        private readonly List<BuildingStatesAttentionView> _activeBuildingAttentionViews = new List<BuildingStatesAttentionView>();

        /// <summary>
        /// Bound to its prefab in Start, so GetConstractionProgressBar must not run before Start.
        /// </summary>
        [Inject] public IObjectsPull jConstractionProgressbarsPull { get; set; }
        [Inject] public IObjectsPull jLockesSubSectorPull { get; set; }
        [Inject] public SignalOnInitMap jSignalOnInitMap { get; set; }

        /// <summary>
        /// Created in Awake; SetActiveCanvas dereferences it, so it has to run after Awake.
        /// </summary>
        public virtual CacheMonobehavior CacheMonobehavior { get; protected set; }

        protected override void Awake()
        {
            base.Awake();
            CacheMonobehavior = new CacheMonobehavior(this);
            // Container is the attention-view container; SetAttentionsColliders and ClearAtentions
            // act on it, and the number is its seed count.
            Container.InstaniteContainer(BuildingStatesAttentionPrefab, 5);
            DowntimeItemContainer.InstaniteContainer(BuildingDowntimePrefab, 2);
            WorkInProgressEffectContainer.InstaniteContainer(WorkInProgressEffectPrefab, 2);
            NonPlayableBuildsContainer.InstaniteContainer(NonPlayableBuildPrefab, 10);
            HintOverObjectsContainer.InstaniteContainer(HintOverObjectPrefab, 2);
            SpeedUpEffectItemContainer.InstaniteContainer(BuildingSpeedUpEffectPrefab, 1);
            UpgradeEffectItemContainer.InstaniteContainer(BuildingUpgradeEffectPrefab, 2);
            SatisfactionItemContainer.InstaniteContainer(BuildingSatisfactionChangePrefab, 2);
            
            RoadFinishItemContainer.InstaniteContainer(RoadFinishedEffectPrefab, 10);
            //I know this is an anti pattern but since it's container being reused all the time it has to be like that
            RoadFinishItemContainer.ClearCurrentItems();
            UnlockedSubSectorItemContainer.InstaniteContainer(SubSectorUnlockEffectPrefab, 1);
            
            // The three highlight-particle containers use the same seed-then-clear pattern as the
            // road effects; their Get methods below do no reparenting.
            HappinessParticlesContainer.InstaniteContainer(HappinessHiglightParticle, 10);
            HappinessParticlesContainer.ClearCurrentItems();
            
            EnergyParticlesContainer.InstaniteContainer(EnergyiglightParticle, 10);
            EnergyParticlesContainer.ClearCurrentItems();

            SupplyParticlesContainer.InstaniteContainer(SupplyHighlightParticle, 10);
            SupplyParticlesContainer.ClearCurrentItems();

            UpgradeAbilityContainer.InstaniteContainer(UpgradeAbilityViewPrefab, 10);
            UpgradeAbilityContainer.ClearCurrentItems();
        }


        protected override void Start()
        {
            base.Start();
            // Both pools are bound with a count of 0, and these injected properties must already
            // be set when Start runs.
            jConstractionProgressbarsPull.InstanitePull(ConstractionProgressBarPrefab, 0);
            jLockesSubSectorPull.InstanitePull(LockedSubSubSectorPrefab, 0);
            // Every map init clears the downtime effects container; the listener is added once per
            // canvas and is never removed here.
            jSignalOnInitMap.AddListener((map) =>
            {
                DowntimeItemContainer.ClearCurrentItems();
            });
        }

        /// <summary>
        /// Example: three GetAttentionView calls in one frame set the flag three times, but this
        /// runs OrderBuildingStatesAttentionViews only once, after that frame's Update calls.
        /// </summary>
        private void LateUpdate()
        {
            if (_buildingAttentionAdded)
            {
                _buildingAttentionAdded = false;
                OrderBuildingStatesAttentionViews();
            }
        }

        /// <summary>
        /// Clears only the container; _activeBuildingAttentionViews keeps its entries until a later
        /// ordering finds them destroyed or without a target.
        /// </summary>
        public void ClearAtentions() => Container.ClearCurrentItems();

        public ReadyProductsIndicator ReadyProudctsController { get { return _readyProudctsController; } }

        /// <summary>
        /// Toggles only the Canvas component, so rendering stops while this GameObject and its
        /// LateUpdate keep running; nothing happens when the lookup yields null.
        /// </summary>
        public void SetActiveCanvas(bool state)
        {
            var canvas = CacheMonobehavior.GetCacheComponent<Canvas>();
            if (canvas != null)
                canvas.enabled = state;
        }

        /// <summary>
        /// SetParent keeps world transform by default, which can leave a non-unit local scale,
        /// hence the reset to Vector3.one after reparenting.
        /// </summary>
        public UpgradeAbilityView GetUpgradeAbilityView()
        {
            var view = UpgradeAbilityContainer.AddItem() as UpgradeAbilityView;
            var transform = view.transform;
            transform.SetParent(UpgradeAbilityContainer.transform);
            transform.localScale = Vector3.one;
            return view;
        }

        /// <summary>
        /// Every current item is cast directly, so an item that is not a
        /// BuildingStatesAttentionView would throw InvalidCastException.
        /// </summary>
        public void SetAttentionsColliders(bool isActive)
        {
            foreach (var container in Container.CurrentItems)
            {
                var attentionView = (BuildingStatesAttentionView) container;
                attentionView.SetButtonInteractability(isActive);
            }
        }

        /// <summary>
        /// Registering the view and raising the flag makes the next LateUpdate place it by depth
        /// among the other active attention views.
        /// </summary>
        public BuildingStatesAttentionView GetAttentionView()
        {
            var view = Container.AddItem() as BuildingStatesAttentionView;
            var transform = view.transform;
            transform.SetParent(Container.transform);
            transform.localScale = Vector3.one;
            _activeBuildingAttentionViews.Add(view);
            _buildingAttentionAdded = true;
            return view;
        }

        /// <summary>
        /// The view is dropped from the ordering list before it goes back to its pool, so a reused
        /// instance is not sorted twice.
        /// </summary>
        public void RemoveBuildingStatesAttentionView(BuildingStatesAttentionView view)
        {
            _activeBuildingAttentionViews.Remove(view);
            view.FreeObject();
        }

        /// <summary>
        /// Unity draws later siblings on top, so ascending IsoDepth puts the smallest depth first
        /// and behind the rest. Example: depths 3.0, 1.0, 2.0 end at sibling indices 2, 0, 1.
        /// </summary>
        public void OrderBuildingStatesAttentionViews()
        {
            _activeBuildingAttentionViews.RemoveAll(view => view == null || view.CurrentTarget == null);
            _activeBuildingAttentionViews.Sort(BuildingStatesAttentionsComparison);

            for (int i = 0; i < _activeBuildingAttentionViews.Count; i++)
            {
                _activeBuildingAttentionViews[i].CacheMonobehavior.CachedTransform.SetSiblingIndex(i);
            }
        }

        /// <summary>
        /// Example: depths 2.50 and 2.47 give 0.03 * 100 = 3, so a sorts after b. Depths closer
        /// than 0.005 round to 0 and count as equal, and List.Sort is unstable, so their relative
        /// order may change between sorts.
        /// </summary>
        private int BuildingStatesAttentionsComparison(BuildingStatesAttentionView a, BuildingStatesAttentionView b)
        {
            return Mathf.RoundToInt((a.CurrentTarget.IsoDepth - b.CurrentTarget.IsoDepth) * 100f);
        }

        public BuildingDowntimeEffect GetDowntimeItem()
        {
            var view = DowntimeItemContainer.AddItem() as BuildingDowntimeEffect;
            var transform = view.transform;
            transform.SetParent(DowntimeItemContainer.transform);
            transform.localScale = Vector3.one;
            return view;
        }

        /// <summary>
        /// Unlike the attention and downtime items, this effect is parented to the canvas itself,
        /// as are the speed-up, upgrade, satisfaction and unlock effects below.
        /// </summary>
        public WorkInProgressEffect GetWorkInProgressItem()
        {
            var view = WorkInProgressEffectContainer.AddItem() as WorkInProgressEffect;
            var transform = view.transform;
            transform.SetParent(this.transform);
            transform.localScale = Vector3.one;
            return view;
        }

        public BuildingSpeedUpEffect GetSpeedFxItem()
        {
            var view = SpeedUpEffectItemContainer.AddItem() as BuildingSpeedUpEffect;
            var transform = view.transform;
            transform.SetParent(this.transform);
            transform.localScale = Vector3.one;
            return view;
        }

        public BuildingUpgradeEffect GetUpgradeFxItem()
        {
            var view = UpgradeEffectItemContainer.AddItem() as BuildingUpgradeEffect;
            var transform = view.transform;
            transform.SetParent(this.transform);
            transform.localScale = Vector3.one;
            return view;
        }

        public BuildingSatisfactionChangeEffect GetSatisfactionChangeItem()
        {
            var view = SatisfactionItemContainer.AddItem() as BuildingSatisfactionChangeEffect;
            var transform = view.transform;
            transform.SetParent(this.transform);
            transform.localScale = Vector3.one;
            return view;
        }

        /// <summary>
        /// No reparenting or scale reset here, so the effect keeps whatever parent and scale the
        /// container gave it.
        /// </summary>
        public RoadFinishedEffect GetRoadFinishedItem()
        {
            var view = RoadFinishItemContainer.AddItem() as RoadFinishedEffect;
            return view;
        }

        public SubSectorUnlockEffect GetSubSectorUnlockItem()
        {
            var view = UnlockedSubSectorItemContainer.AddItem() as SubSectorUnlockEffect;
            var transform = view.transform;
            transform.SetParent(this.transform);
            transform.localScale = Vector3.one;
            return view;
        }

        /// <summary>
        /// Comes from the injected pool rather than an ItemContainer, and is tracked so
        /// OrderProgressBars can sort it.
        /// </summary>
        public ConstractionProgressBar GetConstractionProgressBar()
        {
            var view = (ConstractionProgressBar)jConstractionProgressbarsPull.GetInstance();
            var transform = view.transform;
            transform.SetParent(_progressBarContainer);
            transform.localScale = Vector3.one;
            _activeConstractionProgressBars.Add(view);
            
            return view;
        }

        public void RemoveConstractionProgressBar(ConstractionProgressBar bar)
        {
            _activeConstractionProgressBars.Remove(bar);
            bar.FreeObject();
        }
        /// <summary>
        /// Nothing in this class calls this, so progress bars are reordered only when a caller
        /// invokes it, unlike attention views.
        /// </summary>
        public void OrderProgressBars()
        {
            _activeConstractionProgressBars.RemoveAll(bar => bar == null || bar.Target == null);
            _activeConstractionProgressBars.Sort(ProgressBarsComparison);

            for (int i = 0; i < _activeConstractionProgressBars.Count; i++)
            {
                _activeConstractionProgressBars[i].CacheMonobehavior.CachedTransform.SetSiblingIndex(i);
            }
        }

        private int ProgressBarsComparison(ConstractionProgressBar a, ConstractionProgressBar b)
        {
            return Mathf.RoundToInt((a.Target.IsoDepth - b.Target.IsoDepth) * 100f);
        }

        /// <summary>
        /// Pool-based like progress bars but untracked, so locked sub-sector bars are never
        /// depth-sorted here.
        /// </summary>
        public SubSectorUI GetLockedSubSectorBar()
        {
            var view = (SubSectorUI)jLockesSubSectorPull.GetInstance();
            var transform = view.transform;
            transform.SetParent(LockedSubSectorsContainer.transform);
            transform.localScale = Vector3.one;
            return view;
        }

        /// <summary>
        /// Returned as the container produced it, with no reparenting or scale reset; the same
        /// holds for GetHintOverOject.
        /// </summary>
        public NonPlayableBuildUI GetNonPlayableBuildingBar()
        {
            var view = NonPlayableBuildsContainer.AddItem() as NonPlayableBuildUI;
            return view;
        }
        public HintOverObjectUI GetHintOverOject()
        {
            var view = HintOverObjectsContainer.AddItem() as HintOverObjectUI;
            return view;
        }

        /// <summary>
        /// Returns one of two shared serialized instances rather than a pooled item: isHead true
        /// gives StartRoadTile, false gives EndRoadTile.
        /// </summary>
        public MapObjectLooker GetEndRoadTile(bool isHead)
        {
            return isHead ? StartRoadTile : EndRoadTile;
        }

        /// <summary>
        /// A direct cast, so a wrong item type throws here instead of yielding null as the 'as'
        /// casts above do.
        /// </summary>
        public AoeHiglightParticle GetSupplyParticle()
        {
            return (AoeHiglightParticle)SupplyParticlesContainer.AddItem();
        }

        public AoeHiglightParticle GetHappinessParticle()
        {
            return (AoeHiglightParticle)HappinessParticlesContainer.AddItem();
        }

        public AoeHiglightParticle GetEnergyParticle()
        {
            return (AoeHiglightParticle)EnergyParticlesContainer.AddItem();
        }
    }
}
