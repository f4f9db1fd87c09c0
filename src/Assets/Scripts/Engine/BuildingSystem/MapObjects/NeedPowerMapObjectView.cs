/*
 * Map view for buildings that need power. It adds a power-need highlight component name to the
 * base list, initialises the component after the base components and disposes it after them.
 * Tapping the building does nothing.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UI.Core.Views;
using UnityEngine;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
    public class NeedPowerMapObjectView : AMapBuildingView, INeedPowerMapObjectView
    {
        public Material NeedPowerHighlightingMaterial { get; protected set; }

        protected override List<string> GetComponentsNames()
        {
            var retVal = base.GetComponentsNames();

            retVal.Add("PowerNeedHighlightComponent");

            return retVal;
        }

        public IHighlightComponent PowerNeedHighlightComponent
        {
            get { return this.GetCachedComponent<PowerNeedHighlightComponent>(); }
        }

        protected override void InitializeComponents()
        {
            base.InitializeComponents();
            // The guard skips a missing component and one that is already initialised, so repeated
            // initialisation is harmless.
            if (PowerNeedHighlightComponent != null && !PowerNeedHighlightComponent.IsInitilized)
                PowerNeedHighlightComponent.InitializeComponent(this);
        }

        protected override void DisposeComponents()
        {
            base.DisposeComponents();
            // Null-checked, because the component may not exist on this object.
            if (PowerNeedHighlightComponent != null)
                PowerNeedHighlightComponent.DisposeComponent();
        }

        protected override void OnBuildingTap()
        {
        }
    }
}
