/*
 * Highlights one building's view on the map, as a base panel for building panels. Init stores the
 * building, and it must run before either highlight call, because both read Building. Each
 * highlight call looks up the building's MapObjectView through the game manager, by sector id and
 * then map id, and fetches that view's cached ColorHighlightComponent. The highlight colours come
 * from the global settings' product-drag colour pair. They sit in virtual properties so a subclass
 * can return other colours.
 */
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.Engine.BuildingSystem.MapObjects;
using UnityEngine;

using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.Scripts.Engine.ExternalServices;
using Assets.Scripts.Engine.UI.Extensions;
using Assets.Scripts.Engine.UI.Views.Tooltips;

public class BuildingPanelView : UIPanelView
{
    #region Protected members

    protected IMapBuilding Building;


    #endregion


	[Inject]
	public IGameManager jGameManager { get; set; }

	[Inject]
	public IGlobalMapObjectViewSettings jGlobalMapObjectViewSettings{ get; set; }


    #region Properties

    protected virtual Color MainHighlightColor{	        get
        {
            return jGlobalMapObjectViewSettings.BuildingProductDragColor.MainColor;
        }
    }
    
    protected virtual Color OutlineHighlightColor
    {
        get
        {
            return jGlobalMapObjectViewSettings.BuildingProductDragColor.OutlineColor;
        }
    }


    #endregion

    public virtual void Init(IMapBuilding building)
    {
      Building = building;

    }

	public void HighlightBuilding()
	{
		// The view is looked up again on every call rather than kept, so the highlight always goes
		// to the view the game manager holds now for this building.
		MapObjectView view = jGameManager.GetMapView(Building.SectorId).GetMapObjectById(Building.MapID);
		ColorHighlightComponent comp = view.GetCachedComponent<ColorHighlightComponent>();
		// Both material colours are written before SetHighlighting, so the highlight shows the
		// current MainHighlightColor and OutlineHighlightColor from this panel.
		comp.HighlightingMaterial.SetColor("_Color",MainHighlightColor);
		comp.HighlightingMaterial.SetColor("_OutlineColor",OutlineHighlightColor);
		comp.SetHighlighting();
	}

	public void RemoveBuildingHighlight()
	{
		MapObjectView view = jGameManager.GetMapView(Building.SectorId).GetMapObjectById(Building.MapID);
		ColorHighlightComponent comp = view.GetCachedComponent<ColorHighlightComponent>();
		comp.RemoveHighlighting();
	}
}
