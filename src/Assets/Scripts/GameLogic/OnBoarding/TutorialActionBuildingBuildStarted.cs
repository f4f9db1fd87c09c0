/*
 * A tutorial step that finishes once the player starts building one of the listed map object
 * types. The pre-check treats the step as already done if the parent check passes or a listed type
 * already stands on the city map unfinished. Otherwise Activate subscribes OnConstructConfirmed to
 * the build-started signal, and DoCompleteAction removes it again.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionBuildingBuildStarted : TutorialAction
{
    /// <summary>
    /// Any single matching type is enough. An empty list makes the pre-check false, and the handler
    /// can never complete the step.
    /// </summary>
    public List<Id<IMapObjectType>> MapObjectTypesNeedToBuild = new List<Id<IMapObjectType>>();
    
    [Inject]
    public SignalOnBuildStared jSignalOnBuildStared { get; set; }
    
    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }
        foreach (Id<IMapObjectType> mapObjectType in MapObjectTypesNeedToBuild)
        {
            foreach (IMapObject mapObject in jGameManager.CurrentCityMap.MapObjects)
            {
                // A building of the type that is still under construction counts as the build
                // having started. A finished one does not.
                if (mapObject.ObjectTypeID == mapObjectType && !mapObject.IsConstructed)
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
        // Removing the handler before adding it guards against a second registration if Activate
        // runs again.
        jSignalOnBuildStared.RemoveListener(OnConstructConfirmed);
        jSignalOnBuildStared.AddListener(OnConstructConfirmed);
    }
    
    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalOnBuildStared.RemoveListener(OnConstructConfirmed);
        base.DoCompleteAction(isCancel);
    }
    
    private void OnConstructConfirmed(IMapObject obj)
    {
        // Objects of unlisted types are ignored, so the step keeps waiting.
        if (MapObjectTypesNeedToBuild.Contains(obj.ObjectTypeID))
        {
            DoCompleteAction();
        }
    }
}
