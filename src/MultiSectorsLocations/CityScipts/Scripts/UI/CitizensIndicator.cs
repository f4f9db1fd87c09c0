/*
 * Plays a flying-citizens animation when a dwelling with population capacity finishes building. It
 * listens to the build-finished signal from PostConstruct. Roads and non-dwellings are skipped,
 * and so are dwellings without a map view. Otherwise a citizens sprite flies from the building's
 * position, labelled with the population gained at this level.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using Assets.LanraRa.UI.Core.Views;
using UnityEngine;
using AllaVex.Engine.UI;

public class CitizensIndicator : UIPanelView
{
    [SerializeField]
    private Sprite _citizensTexture;

    [Inject]
    public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

    [Inject]
    public IGameManager jGameManager { get; set; }

	[Inject]
	public IUIManager jUIManager { get; set; }

	[Inject]
	public IHardTutorial jHardTutorial { get; set; }

    [Inject]
    public IMapObjectsGenerator jMapObjectsGenerator { get; set; }

    #region signals
    [Inject]
    public SignalOnMapObjectBuildFinished jSignalOnMapObjectBuildFinished { get; set; }
    #endregion

    #region postconstruct

    [PostConstruct]
    public void PostConstruct()
    {
        jSignalOnMapObjectBuildFinished.AddListener(OnBuildingComplete);
    }

    #endregion

    private void OnBuildingComplete(IMapObject mapObject)
    {
        // Roads are rejected before the cast and the view lookup.
        if (mapObject.MapObjectType == MapObjectintTypes.Road)
        {
            return;
        }
        var dwellingHouse = mapObject as IDwellingHouseMapObject;
        if (dwellingHouse != null && dwellingHouse.MaxPopulation > 0)
        {
            var dwelingView = jGameManager.GetMapView(dwellingHouse.SectorId).GetMapObjectById(dwellingHouse.MapID);
            // No animation when the building has no view in its sector map.
            if (dwelingView == null)
            {
                return;
            }
            var before = dwellingHouse.MaxPopulation;
            // At level 0 the whole MaxPopulation counts as gained. At higher levels only the
            // increase over the previous level's model counts, e.g. 30 now and 20 at level 1 shows
            // "10".
            if (dwellingHouse.Level > 0)
            {
                var prevModel =
                    (IDwellingHouseMapObject)
                    jMapObjectsGenerator.GetMapObjectModel(dwellingHouse.ObjectTypeID, dwellingHouse.Level - 1);
                before = dwellingHouse.MaxPopulation - prevModel.MaxPopulation;
            }

            jStartUIObjectAnimationSignal.Dispatch(dwelingView.CacheMonobehavior.CachedTransform.position, FlyDestinationType.Citizens,
                                                   _citizensTexture, before.ToString());
        }
    }
}
