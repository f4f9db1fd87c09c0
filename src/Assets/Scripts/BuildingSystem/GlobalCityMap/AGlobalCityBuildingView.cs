/*
 * Base for the fixed, non-movable buildings of the global city sector. It fills view state from an
 * IMapObject model and aligns its floating attention and upgrade icons using a serialized rotation
 * and offset. A tap becomes a camera fly-to, followed by either the repair panel or the subclass's
 * OnBuildingTap. Subscriptions to the component signals are added in InitializeComponents and
 * removed in DisposeComponents, each before the base call. The map mediator delivers upgrade,
 * build-finish and repair notifications, and the first two just re-run OnSettedOnMap.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.Engine.UI.Views.UpgradePanel;
using Assets.Scripts.Engine.UI.Views.WorldSpaceUI;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.GlobalCityMap
{
    public abstract class AGlobalCityBuildingView : AMapBuildingView
    {
        /// <summary>
        /// Euler angles copied onto an icon's looker when an attention or upgrade icon becomes
        /// visible; the default is (30, 45, 0).
        /// </summary>
        [SerializeField]
        private Vector3 _mapObjectLookerRotation = new Vector3(30, 45, 0);

        [SerializeField]
        private Vector3 _mapObjectLookerOffset = new Vector3(0, 0, 0);

        protected AGlobalCityBuildingView()
        {
        }

        /// <summary>
        /// Global buildings are fixed in place, so this always reports false.
        /// </summary>
        public override bool IsMovable
        {
            get { return false; }
        }

        /// <summary>
        /// Left empty so the base Awake work does not run when Unity calls Awake; Start runs it
        /// instead.
        /// </summary>
        protected override void Awake()
        {
        }

        protected override void Start()
        {
            base.Start();
            // The base Awake work runs here, after base.Start.
            base.Awake();
        }

        /// <summary>
        /// Requests the attention and upgrade-ability components, named by their type names.
        /// </summary>
        protected override List<string> GetComponentsNames()
        {
            List<string> result = new List<string>();

            result.Add(typeof(BuildingAttentionComponent).Name);
            result.Add(typeof(UpgradeAbilityComponent).Name);

            return result;
        }

        protected override void InitializeComponents()
        {
            // Either component may be absent, so each subscription is guarded, and listeners are
            // attached before the base initialization runs.
            if (AttentionComponent != null)
            {
                AttentionComponent.SignalOnAttentionViewStateChanged.AddListener(OnAttentionViewStateChanged);
            }

            if (UpgradeAbilityComponent != null)
            {
                UpgradeAbilityComponent.SignalOnUpgradeAbilityStateChanged.AddListener(
                    OnUpgradeAbilityStateChanged);
            }

            base.InitializeComponents();
        }

        protected override void DisposeComponents()
        {
            if (AttentionComponent != null)
            {
                AttentionComponent.SignalOnAttentionViewStateChanged.RemoveListener(OnAttentionViewStateChanged);
            }

            if (UpgradeAbilityComponent != null)
            {
                UpgradeAbilityComponent.SignalOnUpgradeAbilityStateChanged.RemoveListener(
                    OnUpgradeAbilityStateChanged);
            }

            base.DisposeComponents();
        }

        private void OnUpgradeAbilityStateChanged(bool state)
        {
            // Only the icon becoming visible needs the looker changes; hiding is ignored.
            if (!state)
            {
                return;
            }

            if (UpgradeAbilityComponent != null && UpgradeAbilityComponent.UpgradeAbilityView != null)
            {
                UpgradeAbilityComponent.UpgradeAbilityView.MapObjectLooker.TargetCustomRotation = _mapObjectLookerRotation;
                UpgradeAbilityComponent.UpgradeAbilityView.MapObjectLooker.TargetCustomOffset = _mapObjectLookerOffset;
            }
        }

        protected override void SetMapObjectGraphics()
        {
            // AMapBuildingView method override
        }

        /// <summary>
        /// Copies type, level and map position from the model and resets size, sprite and depth,
        /// since SetMapObjectGraphics here draws nothing from them.
        /// </summary>
        public override void OnSettedOnMap(IMapObject model)
        {
            // A null model logs an error and hides the whole building instead of leaving it half
            // set up.
            if (model == null)
            {
                jDebug.LogError("AGlobalCityBuildingView.OnSettedOnMap called with null!");
                gameObject.SetActive(false);
                return;
            }

            base.OnSettedOnMap(model);

            ObjectTypeId = model.ObjectTypeID;
            Level = model.Level;

            MapObjectPosition = model.MapPosition.ToVector2();
            Dimentions = Vector2.zero;
            SpriteName = null;
            Depth = 0;
        }

        public override void OnMapObjectViewTap()
        {
            PlayScaleTap();

            // Keeps the current zoom when it is below half of the range; otherwise it zooms to the
            // midpoint, e.g. MinZoom 10 and MaxZoom 30 give 20.
            float zoom = jCamera.CurrentZoom;
            if (jCamera.CurrentZoomPercent >= 0.5f)
            {
                zoom = Mathf.Lerp(jCamera.MinZoom, jCamera.MaxZoom, 0.5f);
            }
            jCamera.ZoomTo(new Vector2F(this.transform.position.x, this.transform.position.z), CameraSwipeMode.Fly, zoom, 4f);

            // A locked building opens the repair panel for its model; only an unlocked one gets
            // the subclass-specific tap action.
            if (MapBuildingModel.IsLocked)
            {
                RepairBuildingPanel repairPanel = UIManager.GetPanel<RepairBuildingPanel>();
                repairPanel.Init(MapBuildingModel);
                repairPanel.Show();
            }
            else
            {
                OnBuildingTap();
            }
        }

        private void OnAttentionViewStateChanged(bool state)
        {
            if (state)
            {
                AttentionComponent.AttentionView.MapObjectLooker.TargetCustomRotation = _mapObjectLookerRotation;
                AttentionComponent.AttentionView.MapObjectLooker.TargetCustomOffset = _mapObjectLookerOffset;
            }
        }

        /// <summary>
        /// Refreshes the level and the other copied fields by running the set-on-map path again
        /// with the new model.
        /// </summary>
        public virtual void OnMapObjectUpgraded(IMapObject mapObject)
        {
            OnSettedOnMap(mapObject);
        }

        public virtual void OnMapObjectBuildingFinished(IMapObject mapObject)
        {
            OnSettedOnMap(mapObject);
        }

        /// <summary>
        /// Empty hook for subclasses that react to a repair.
        /// </summary>
        public virtual void OnMapObjectBuildingRepaired()
        {
        }

        /// <summary>
        /// An upgrade-attention tap behaves exactly like tapping the building.
        /// </summary>
        protected override void OnUpgradeAttentionTap()
        {
            OnMapObjectViewTap();
        }
    }
}
