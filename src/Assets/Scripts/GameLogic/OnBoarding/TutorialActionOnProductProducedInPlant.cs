/*
 * A tutorial step that waits for a factory of type ObjectType to finish a production slot. The
 * pre-check finds the first factory of that type and treats the step as done if its first produce
 * slot exists with a producing time of 1 or less. Otherwise Activate subscribes once to the
 * factory slot-finished signal, and the first signal completes the step.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using UnityEngine;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.injector.api;

public class TutorialActionOnProductProducedInPlant : TutorialAction
{
    public Id<IMapObjectType> ObjectType;

    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }

        var factoryModel = GetFactoryModel();
        // Only slot 0 is inspected, and the Count check keeps the index from throwing on an empty
        // list. For example, slot 0 at 0.8 is ready, while at 5 it is not.
        if (factoryModel != null && factoryModel.CurrentProduceSlots.Count > 0 && 
            factoryModel.CurrentProduceSlots[0] != null && factoryModel.CurrentProduceSlots[0].CurrentProducingTime <= 1f)
        {
            return true;
        }

        return false;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        jSignalFactoryProduceSlotFinished.AddOnce(OnSlotFinished);
    }

    /// <summary>
    /// AddOnce detaches this handler after it runs, so nothing removes it on completion.
    /// </summary>
    void OnSlotFinished(Id<IMapObject> obj)
    {
        DoCompleteAction();
    }

    /// <summary>
    /// Returns the first factory of type ObjectType, or null when none exists or the cast fails.
    /// </summary>
    private IFactoryObject GetFactoryModel()
    {
        var allFactory = jGameManager.CurrentCityMap.FindAllMapObjects(MapObjectintTypes.Factory);
        foreach (IMapObject mapObject in allFactory)
        {
            if (mapObject.ObjectTypeID == (ObjectType))
            {
                return mapObject as IFactoryObject;
            }
        }

        return null;
    }
}
