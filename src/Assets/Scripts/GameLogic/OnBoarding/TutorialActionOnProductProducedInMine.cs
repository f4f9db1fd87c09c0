/*
 * A tutorial step that waits until a mine of type ObjectType has CountNeedReadyProducedProducts
 * finished slots. The pre-check recounts unlocked, producing slots with a producing time of 1 or
 * less and stores the result in _countCurrentReadyProducedProducts. After Activate subscribes to
 * the mine slot-finished signal, each signal adds one to that stored count. The pre-check
 * therefore has to run first to seed the count.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionOnProductProducedInMine : TutorialAction
{
    public Id<IMapObjectType> ObjectType;
    public int CountNeedReadyProducedProducts;
    /// <summary>
    /// Shared state: the pre-check resets and recounts it, and OnSlotFinished increments it.
    /// </summary>
    int _countCurrentReadyProducedProducts;

    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }

        _countCurrentReadyProducedProducts = 0;

        var factoryModel = GetFactoryModel();
        if (factoryModel != null)
        {
            foreach (IProduceSlot produceSlot in factoryModel.CurrentProduceSlots)
            {
                if (produceSlot.IsUnlocked && produceSlot.ItemDataIsProducing != null
                    && produceSlot.CurrentProducingTime <= 1 )
                {
                    _countCurrentReadyProducedProducts++;
                }
            }

            if (_countCurrentReadyProducedProducts >= CountNeedReadyProducedProducts)
            {
                return true;
            }
        }

        return false;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        jSignalMineProduceSlotFinished.RemoveListener(OnSlotFinished);
        jSignalMineProduceSlotFinished.AddListener(OnSlotFinished);
    }

    /// <summary>
    /// Each call adds one, whatever object id it receives. Reaching the target detaches the handler
    /// and completes the step.
    /// </summary>
    void OnSlotFinished(Id<IMapObject> obj)
    {
        _countCurrentReadyProducedProducts++;
        if (_countCurrentReadyProducedProducts >= CountNeedReadyProducedProducts)
        {
            jSignalMineProduceSlotFinished.RemoveListener(OnSlotFinished);
            DoCompleteAction();
        }
    }

    /// <summary>
    /// Returns the first mine on the city map whose type id equals ObjectType, or null if there is
    /// none or the cast fails.
    /// </summary>
    private IMineObject GetFactoryModel()
    {
        var allFactory = jGameManager.CurrentCityMap.FindAllMapObjects(MapObjectintTypes.Mine);
        foreach (IMapObject mapObject in allFactory)
        {
            if (mapObject.ObjectTypeID == (ObjectType))
            {
                return mapObject as IMineObject;
            }
        }

        return null;
    }
}
