using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Extensions;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Upgrade;

/// <summary>
/// Opens the right panel when a dwelling house is activated. A level-0 upgradable dwelling opens
/// the upgrade panel, but only if the power station has free power, and otherwise nothing opens.
/// Every other dwelling is loaded into DwellingPanelView and shown.
/// </summary>
public class DwellingPanelMediator : BuildingPanelMediator
{
    [Inject]
    public DwellingPanelView View { get; set; }

    [Inject]
    public IUIManager jUIManager { get; set; }

    public override MapObjectintTypes TargetMapObjectTypeOfPanel
    {
        get
        {
            return MapObjectintTypes.DwellingHouse;
        }
    }

    protected override void OnDeactivate()
    {
        View.Hide();
    }

    protected override void OnActivate(IMapObject mapObject)
    {
        var dwellingObject = mapObject as IDwellingHouseMapObject;
        // Objects that are not dwellings are ignored.
        if (dwellingObject == null)
        {
            return;
        }

        // Level 0 and upgradable goes straight to the upgrade panel. A level-0 dwelling that
        // cannot be upgraded falls through to the info panel.
        if (dwellingObject.Level < 1 && dwellingObject.IsUpgradable)
        {
            if (jGameManager.GlobalCityMap.PowerStation.HasFreePower)
            {
                jUIManager.ShowPanel<UpgradeWithProductsPanelView>(dwellingObject);
            }
        }
        else
        {
            View.Init(dwellingObject);
            View.Show();
        }
    }
}
