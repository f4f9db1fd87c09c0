/*
 * Map view for buildings that need happiness. It adds a need-happiness highlight component and
 * builds a highlight material tinted with the global need-happiness colors. It also shows a
 * satisfaction indicator that follows the model's happiness event. InitializeComponents subscribes
 * to that event and applies the current IsHappinessConnected value right away, and
 * DisposeComponents unsubscribes. Taps are ignored.
 */
namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
    using System.Collections.Generic;

    using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;

    using UnityEngine;

    /// <summary>
    /// Map view for all inhabitable buildings
    /// </summary>
    public class NeedHappinessMapObjectView : AMapBuildingView
    {
        #region Inspector variables
        /// <summary>
        /// show which houses require happiness
        /// </summary>
        public Material NeedHappinessHighlightingMaterial { get; protected set; }

        /// <summary>
        /// model for the corresponding map views
        /// </summary>
        public IBuildingNeedHappiness BuildingNeedHappinessModel
        {
            get
            {
                // Uses as, so a model of another type yields null here. The direct casts in
                // InitializeComponents and DisposeComponents would throw instead.
                return this.MapObjectModel as IBuildingNeedHappiness;
            }
        }
        #endregion 

        #region Components
        protected override List<string> GetComponentsNames()
        {
            var components = base.GetComponentsNames();

            // Extends the base list with this view's extra component name and keeps the base
            // entries.
            components.Add("MapObjectNeedHappinessComponent");

            return components;
        }

        public IHighlightComponent NeedHappinessComponent
        {
            get { return GetCachedComponent<MapObjectNeedHappinessComponent>(); }
        }
        #endregion Components

        protected override void InitializeComponents()
        {
            base.InitializeComponents();

            // The IsInitilized check keeps a repeated call from initializing the component a
            // second time.
            if (NeedHappinessComponent != null && !NeedHappinessComponent.IsInitilized)
            {
                NeedHappinessComponent.InitializeComponent(this);
            }

            IBuildingNeedHappiness model = (IBuildingNeedHappiness) MapObjectModel;

            model.EventOnBuildingHappinessChanged.AddListener(OnHappinessChanged);
            // Applies the current state right away, because the listener only reacts to later
            // changes.
            OnHappinessChanged(model.IsHappinessConnected);
        }

        protected override void DisposeComponents()
        {
            base.DisposeComponents();

            if (NeedHappinessComponent != null)
            {
                NeedHappinessComponent.DisposeComponent();
            }

            IBuildingNeedHappiness model = (IBuildingNeedHappiness) MapObjectModel;

            model.EventOnBuildingHappinessChanged.RemoveListener(OnHappinessChanged);
        }

        protected virtual void OnHappinessChanged(bool isEnabled)
        {
            // isEnabled comes straight from the model's happiness flag or event.
            VFXComponent.ShowSatisfactionIndicator(isEnabled);
        }

        protected override void SetMapObjectGraphics()
        {
            base.SetMapObjectGraphics();
            var atlasTexture = jMapObjectDependencies.GetSpriteAtlas(SpriteName);
            var shader = jGlobalMapObjectViewSettings.BuildingHighlightingShader;
            // Reuses the material from an earlier call. Only the first call copies the shared
            // atlas material, so the color and texture changes below don't touch the shared one.
            var highlightMaterial = NeedHappinessHighlightingMaterial
                                    ?? new Material(jMapObjectDependencies.GetSharedAtlasMaterial(SpriteName, shader));
            highlightMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingNeedHappinessColor.MainColor);
            highlightMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingNeedHappinessColor.OutlineColor);
            highlightMaterial.SetTexture("_MainTex", atlasTexture);

            NeedHappinessHighlightingMaterial = highlightMaterial;
        }

        #region MoveBuilding
        protected override void OnBuildingTap()
        {
            // block the opening of the "Move & Store" panel for the houses
        }
        #endregion MoveBuilding
    }
}
