/*
 * Guides the player to lay roads on a fixed set of map cells. Before activation, the step counts
 * as done when every cell in NeedPositionsList already holds a road. Activate records the needed
 * cells that already have roads, listens for road creation and removal, and turns off every map
 * object's mesh collider. Each create or remove updates the recorded cells and rechecks them, and
 * completion restores the colliders and drops both listeners.
 */
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using AllaVex.Engine.BuildingSystem.MapObjects;
using System.Collections.Generic;
using UnityEngine;

public class TutorialActionRoadBuilded : TutorialAction
{
    [Inject]
    public SignalTutorialRoadCreate jSignalRoadCreate { get; set; }
    [Inject]
    public SignalTutorialRoadRemove jSignalRoadRemove { get; set; }

    //list with desired positions
    public List<Vector2> NeedPositionsList;
    //list with current road positions
    private List<Vector2> _currentPositions;
    
    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null)
        if (ParentFunc())
            return true;

        // Every needed cell must match some road's MapObjectPosition. One missing cell returns
        // false, and an empty list returns true.
        foreach (var needPos in NeedPositionsList)
        {
            var check = false;
            foreach (var obj in jGameManager.CurrentCityMapView.Objects)
            {
                if (obj.MapObjectModel != null &&
                    obj.MapObjectModel.MapObjectType == AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Road)
                {
                    if (obj.MapObjectPosition == needPos)
                    {
                        check = true;
                        break;
                    }
                }
            }

            // If we didn't find an obj that has needPos position when we will return false
            if (!check)
            {
                return false;
            }
        }

        return true;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        // Seeds the tracker with needed cells that already hold roads, each at most once, so roads
        // laid before activation count toward completion.
        _currentPositions = new List<Vector2>();
        foreach (var obj in jGameManager.CurrentCityMapView.Objects)
            if (obj.MapObjectModel != null &&
                obj.MapObjectModel.MapObjectType == AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Road &&
                NeedPositionsList.Contains(obj.MapObjectPosition) && !_currentPositions.Contains(obj.MapObjectPosition))
                _currentPositions.Add(obj.MapObjectPosition);
        jSignalRoadCreate.AddListener(OnRoadWasCreated);
        jSignalRoadRemove.AddListener(OnRoadWasRemoved);
        // Colliders on all map objects stay off while the step runs; DoCompleteAction turns them
        // back on.
        ChangeCollidersState(false);
    }

    void ChangeCollidersState(bool state)
    {
        foreach (var obj in jGameManager.CurrentCityMapView.Objects)
        {
            var meshCollider = obj.gameObject.GetComponent<MeshCollider>();
            if (meshCollider != null)
            {
                meshCollider.enabled = state;
            }
        }
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        ChangeCollidersState(true);
        jSignalRoadCreate.RemoveListener(OnRoadWasCreated);
        jSignalRoadRemove.RemoveListener(OnRoadWasRemoved);
        base.DoCompleteAction(isCancel);
    }

    private void OnRoadWasBuilded()
    {
        DoCompleteAction();
    }

    void OnRoadWasCreated(RoadMapObjectView obj)
    {
        // A road outside the needed cells is deleted from the map view and is not tracked.
        if (RemoveRoadIfWrongPosition(obj))
            return;

        _currentPositions.Add(obj.MapObjectPosition);
        CheckPositions();
    }

    void OnRoadWasRemoved(RoadMapObjectView obj)
    {
        // List.Remove drops one matching entry and does nothing if the cell was never tracked.
        _currentPositions.Remove(obj.MapObjectPosition);
        CheckPositions();
    }

    bool RemoveRoadIfWrongPosition(RoadMapObjectView obj)
    {
        var check = false;
        foreach (var needPos in NeedPositionsList)
        {
            if (needPos == obj.MapObjectPosition)
            {
                check = true;
                break;
            }
        }
        if (check)
            return false;

        jGameManager.CurrentCityMapView.RemoveMapObject(obj.MapId);
        return true;
    }

    void CheckPositions()
    {
        // Completes only when the tracked count equals the needed count and every needed cell is
        // tracked. For example, needing (1,0) and (2,0) with only (1,0) tracked gives counts of 1
        // and 2, so the step keeps waiting.
        if (_currentPositions.Count == NeedPositionsList.Count)
        {
            foreach (var needPos in NeedPositionsList)
            {
                if (!_currentPositions.Contains(needPos))
                {
                    return;
                }
            }
            OnRoadWasBuilded();
        }
    }
}
