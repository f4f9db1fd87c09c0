/*
 * A tutorial step that waits until the speed-up button appears for a building of one of the listed
 * types. Meanwhile it turns off the mesh colliders of every other map object in the city view.
 * Activate subscribes to the fast-finish signal and disables those colliders. DoCompleteAction
 * unsubscribes and re-enables them, so the two calls must pair up or the other objects keep their
 * colliders off. The pre-check counts the step done if a listed type already exists fully
 * constructed.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionBuildingFastFinishButtonActivated:TutorialAction{
    
    public List<Id<IMapObjectType>> MapObjectTypesNeedToChooseForFastFinish = new List<Id<IMapObjectType>>();
    
    [Inject]
    public SignalOnFastFinishButtonActivated jSignalOnFastFinishButtonActivated { get; set; }
    
    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }
        foreach (Id<IMapObjectType> mapObjectType in MapObjectTypesNeedToChooseForFastFinish)
        {
            foreach (IMapObject mapObject in jGameManager.CurrentCityMap.MapObjects)
            {
                // Here a constructed object of the type counts as done, the reverse of the
                // build-started step's check.
                if (mapObject.ObjectTypeID == mapObjectType && mapObject.IsConstructed)
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        jSignalOnFastFinishButtonActivated.RemoveListener(OnFastFinishButtonActivated);
        jSignalOnFastFinishButtonActivated.AddListener(OnFastFinishButtonActivated);
        // Runs after subscribing, so only the listed buildings keep active colliders while the
        // step waits.
        ChangeCollidersState(false);
    }

    /// <summary>
    /// Sets the MeshCollider of each view whose type is not listed; views without one are skipped.
    /// Passing true enables every such collider, whatever its state was before the step.
    /// </summary>
    private void ChangeCollidersState(bool state)
    {
        foreach (MapObjectView mapObject in jGameManager.CurrentCityMapView.Objects)
        {
            if(MapObjectTypesNeedToChooseForFastFinish.Contains(mapObject.ObjectTypeId))
                continue;
            var mesh = mapObject.gameObject.GetComponent<MeshCollider>();
            if (mesh != null)
            {
                mesh.enabled = state;
            }
        }
    }
    
    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalOnFastFinishButtonActivated.RemoveListener(OnFastFinishButtonActivated);
        ChangeCollidersState(true);
        base.DoCompleteAction(isCancel);
    }
    
    public void OnFastFinishButtonActivated(MapObjectView obj)
    {
        if (!MapObjectTypesNeedToChooseForFastFinish.Contains(obj.ObjectTypeId))
        {
            return;
        }
        // The signal alone is not enough. The step completes only if the speed-up button on the
        // construction progress bar is active in the hierarchy.
        if (obj.ProgressBarComponent.ConstructionProgressBar.SpeedUpButton.activeInHierarchy)
        {
            DoCompleteAction();
        }
    }
    
}
