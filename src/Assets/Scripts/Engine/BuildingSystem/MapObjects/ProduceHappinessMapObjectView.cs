/*
 * Map view for buildings that produce happiness. When the building is placed, it sets up an
 * area-of-effect view from the model's layout type and area size, using the global happiness
 * colors, then hides it. While listeners are active, a layout change in the model updates that
 * area and dispatches SignalOnMapObjectViewMoved with this view. It also registers a
 * produce-happiness highlight component and tints the atlas material with the produce-happiness
 * colors.
 */
namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
    using System.Collections.Generic;
    
    using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;

    using AllaVex.Engine.BuildingSystem.MapObjects.PowerPlants;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;

    using UnityEngine;

    using IHighlightComponent = Assets.Scripts.Engine.BuildingSystem.MapObjects.Components.IHighlightComponent;

    public class ProduceHappinessMapObjectView : MapObjectView
    {
        /// <summary>
        /// Assigned in the Unity inspector. OnSettedOnMap and OnAoeLayoutChanged use it without a
        /// null check, so it must be set.
        /// </summary>
        [SerializeField]
        private AreaOfEffectView _happinessAoe;
        public AreaOfEffectView HappinessAoe
        {
            get { return _happinessAoe; }
        }

        /// <summary>
        /// show which buildings produce happiness
        /// </summary>
        public Material ProduceHappinessHighlightingMaterial { get; protected set; }

        /// <summary>
        /// model for the corresponding map views
        /// </summary>
        public IBuildingProduceHappiness BuildingProduceHappinessModel
        {
            get
            {
                return this.MapObjectModel as IBuildingProduceHappiness;
            }
        }

        #region Components
        protected override List<string> GetComponentsNames()
        {
            var components = base.GetComponentsNames();

            components.Add("MapObjectProduceHappinessComponent");

            return components;
        }

        public IHighlightComponent ProduceHappinessComponent
        {
            // Both lifecycle methods below check this for null before using it.
            get { return GetCachedComponent<MapObjectProduceHappinessComponent>(); }
        }
        #endregion Components

        protected override void InitializeComponents()
        {
            base.InitializeComponents();

            // Initializes only once; a later call skips a component that is already initialized.
            if (ProduceHappinessComponent != null && !ProduceHappinessComponent.IsInitilized)
            {
                ProduceHappinessComponent.InitializeComponent(this);
            }
        }

        protected override void DisposeComponents()
        {
            base.DisposeComponents();

            if (ProduceHappinessComponent != null)
            {
                ProduceHappinessComponent.DisposeComponent();
            }
        }

        public override void OnSettedOnMap(IMapObject model)
        {
            base.OnSettedOnMap(model);

            // Direct cast, so a model that isn't IBuildingProduceHappiness throws here.
            var happinessModel = (IBuildingProduceHappiness) model;
            // The area size comes from the model; for example, HappinessAreaX 3 and HappinessAreaY
            // 2 give Vector2(3, 2). The outline color is passed before the main color.
            _happinessAoe.InitializeArea(model, happinessModel.AoeLayoutType, 
                new Vector2(happinessModel.HappinessAreaX, happinessModel.HappinessAreaY),
                jGlobalMapObjectViewSettings.HappinessAreaColor.OutlineColor,
                jGlobalMapObjectViewSettings.HappinessAreaColor.MainColor);

            // The area starts hidden after setup.
            _happinessAoe.SetActiveArea(false, false);
            
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            // Casts MapObjectModel, so the model must already be a produce-happiness building when
            // listeners are added.
            var happinessModel = (IBuildingProduceHappiness) MapObjectModel;
            happinessModel.EventOnHappinessAoeLayotChanged.AddListener(OnAoeLayoutChanged);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            var happinessModel = (IBuildingProduceHappiness) MapObjectModel;
            happinessModel.EventOnHappinessAoeLayotChanged.RemoveListener(OnAoeLayoutChanged);
        }

        private void OnAoeLayoutChanged(IBuildingProduceHappiness buildingProduceHappiness)
        {
            _happinessAoe.ChangeLayout(buildingProduceHappiness.AoeLayoutType);
            // Reuses the moved signal, so its listeners re-evaluate this view after the area's
            // shape changes.
            SignalOnMapObjectViewMoved.Dispatch(this);
        }

        protected override void SetMapObjectGraphics()
        {
            base.SetMapObjectGraphics();
            var atlasTexture = jMapObjectDependencies.GetSpriteAtlas(SpriteName);
            var shader = jGlobalMapObjectViewSettings.BuildingHighlightingShader;
            // The colors and texture below are set on the material GetSharedAtlasMaterial returns,
            // with no copy made.
            Material highlightMaterial = jMapObjectDependencies.GetSharedAtlasMaterial(SpriteName, shader);
            Assets.LanraRa.Utilities.Break.Point(MapObjectModel, null, null);

            highlightMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingProduceHappinessColor.MainColor);
            highlightMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingProduceHappinessColor.OutlineColor);
            highlightMaterial.SetTexture("_MainTex", atlasTexture);

            ProduceHappinessHighlightingMaterial = highlightMaterial;
        }
    }
}
