/*
 * Map view of a power plant. It adds a power-generator highlight component, owns an area-of-effect
 * overlay and builds a highlight material for power-producing buildings. OnSettedOnMap initialises
 * the overlay from the model's layout and area size and colours, then hides it. When the model
 * raises its layout-changed event, the overlay moves and the moved signal is dispatched. The
 * listener methods cast MapObjectModel to IPowerPlantMapObject, so a model of another type makes
 * them throw.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.Engine.BuildingSystem.MapObjects.PowerPlants;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using UnityEngine;
using Assets.LanraRa.UI.Core.Views;

public class MPowerPlantMapObjectView : Assets.Scripts.Engine.BuildingSystem.MapObjects.AMapBuildingView
{
    [SerializeField]
    private AreaOfEffectView _aoe;

    public AreaOfEffectView AOE
    {
        get { return _aoe; }
    }

    public Material ProducePowerHighlightingMaterial { get; protected set; }

    /// <summary>
    /// A direct cast, so it throws if the model is not a power plant.
    /// </summary>
    public IPowerPlantMapObject PowerObjectModel { get { return (IPowerPlantMapObject) MapObjectModel; } }

    public IHighlightComponent PowerGeneratorHighlightComponent
    {
        get { return this.GetCachedComponent<PowerGeneratorHighlightComponent>(); }
    }

    protected override List<string> GetComponentsNames()
    {
        var retVal = base.GetComponentsNames();

        retVal.Add("PowerGeneratorHighlightComponent");

        return retVal;
    }

    protected override void InitializeComponents()
    {
        base.InitializeComponents();
        // Initialises only when the component exists and is not yet initialised, so repeated calls
        // do not initialise it twice.
        if (PowerGeneratorHighlightComponent != null && !PowerGeneratorHighlightComponent.IsInitilized)
            PowerGeneratorHighlightComponent.InitializeComponent(this);
    }

    protected override void DisposeComponents()
    {
        base.DisposeComponents();
        // Disposed after the base components, and only when present.
        if (PowerGeneratorHighlightComponent != null)
            PowerGeneratorHighlightComponent.DisposeComponent();
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        var pm = (IPowerPlantMapObject)MapObjectModel;
        pm.EventOnPowerPlantAoeLayotChanged.AddListener(OnAoeLayoutChanged);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        var pm = (IPowerPlantMapObject)MapObjectModel;
        pm.EventOnPowerPlantAoeLayotChanged.RemoveListener(OnAoeLayoutChanged);
    }

    public override void OnSettedOnMap(IMapObject model)
    {
        base.OnSettedOnMap(model);
        IPowerPlantMapObject powerPlant = (IPowerPlantMapObject) model;
        // The area size comes from the model's PowerAreaX and PowerAreaY. The border uses the
        // electricity outline colour and the fill uses its main colour.
        _aoe.InitializeArea(model, powerPlant.AoeLayoutType, new Vector2(powerPlant.PowerAreaX, powerPlant.PowerAreaY), jGlobalMapObjectViewSettings.ElectricityAreaColor.OutlineColor, jGlobalMapObjectViewSettings.ElectricityAreaColor.MainColor);
        // The overlay starts hidden with its border off; showing it is left to SetActiveArea calls
        // elsewhere.
        _aoe.SetActiveArea(false, false);
    }

    protected override void OnBuildingTap()
    {
    }

    protected override void  SetMapObjectGraphics()
    {
        base.SetMapObjectGraphics();
        var texture = jMapObjectDependencies.GetSpriteAtlas(SpriteName);
        var shader = jGlobalMapObjectViewSettings.BuildingHighlightingShader;

        // The material is copied from the shared atlas material once and reused afterwards, so
        // later calls only refresh its colours and texture. Edits never reach the shared material.
        var highlightNonSharedMaterial = ProducePowerHighlightingMaterial ?? new Material(jMapObjectDependencies.GetSharedAtlasMaterial(SpriteName, shader));
        highlightNonSharedMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingProducePowerColor.MainColor);
        highlightNonSharedMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingProducePowerColor.OutlineColor);
        highlightNonSharedMaterial.SetTexture("_MainTex", texture);

        ProducePowerHighlightingMaterial = highlightNonSharedMaterial;
    }

    private void OnAoeLayoutChanged(IPowerPlantMapObject powerPlantMapObject)
    {
        _aoe.ChangeLayout(powerPlantMapObject.AoeLayoutType);
        // After the overlay moves, the moved signal lets listeners react to the view's changed
        // layout.
        SignalOnMapObjectViewMoved.Dispatch(this);
    }
}
