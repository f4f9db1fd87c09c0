/*
 * Highlight for dwellings that need food supply. SetHighlighting takes the dwelling's need-supply
 * material and colours it from global settings. It uses the need-supply colours when IsEnabled is
 * set and the disabled colours otherwise. Only when enabled does it attach a supply particle from
 * the canvas, and then it applies the base highlight. RemoveHighlighting clears IsEnabled and
 * frees the particle.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.Engine.UI;

public class SupplyFoodNeedHighlightComponent  : ColorHighlightComponent
{
    public bool                     IsEnabled;
    private AoeHiglightParticle     _particle;

    [Inject]
    public IWorldSpaceCanvas        WorldSpaceCanvas        { get; set; }

    public override void SetHighlighting()
    {
        SetHiglightMaterial();

        if(IsEnabled)
        {
            // The old particle is freed before a new one is taken, so repeated calls hold at most
            // one.
            FreeParticle();
            _particle   =   WorldSpaceCanvas.GetSupplyParticle();
            _particle.SetLooker(Target);
        }
        else
        {
            FreeParticle();
        }
 
        base.SetHighlighting();
    }

    public override void RemoveHighlighting()
    {
        IsEnabled = false;
        FreeParticle();     

        base.RemoveHighlighting();
    }

    private void FreeParticle()
    {
        if(_particle != null)
        {
            _particle.FreeObject();
            _particle               =   null;
        }
    }

    private void SetHiglightMaterial()
    {
        // The cast throws for any target that is not a dwelling view, so this component only fits
        // dwellings.
        var             dwellingMapView     =   (DwellingMapObjectView)Target;
        HighlightingMaterial                =   dwellingMapView.NeedSupplyHighlightMaterial;

        if(IsEnabled)
        {
            // The colours are written into the material object itself, so they stay until the next
            // SetHighlighting writes them again.
            HighlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingNeedSupply.MainColor);
            HighlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingNeedSupply.OutlineColor);
        }
        else
        {
            HighlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingDisabledColor.MainColor);
            HighlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingDisabledColor.OutlineColor);
        }
    }
}
