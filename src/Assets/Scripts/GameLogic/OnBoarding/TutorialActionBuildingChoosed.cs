/*
 * A tutorial step that finishes when the player selects a map object of one of the listed types,
 * and can first move it to a preset position. Activate subscribes OnSelectBuilding to the
 * selection-changed signal, and DoCompleteAction unsubscribes it. The pre-check reports the step
 * done up front if the parent check passes or a listed type is already selected in the city view.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionBuildingChoosed : TutorialAction
{
    /// <summary>
    /// When true, the selected object stays where it is. When false, it is moved to its entry in
    /// MapObjectsPosition if one exists.
    /// </summary>
    public bool DontDragToPosition;
    public List<Id<IMapObjectType>> MapObjectTypesNeedToChoose = new List<Id<IMapObjectType>>();
    /// <summary>
    /// Target positions by type. A type with no entry here is not moved but still completes the
    /// step.
    /// </summary>
    public Dictionary<Id<IMapObjectType>, Vector2F> MapObjectsPosition = new Dictionary<Id<IMapObjectType>, Vector2F>();
    
    [Inject]
    public SignalOnMapObjectChangedSelect jSignalOnMapObjectChangedSelect { get; set; }

    public void OnSelectBuilding(MapObjectView view, bool isSelected)
    {
        // Deselection events carry isSelected false and are ignored, even for a listed type.
        if (isSelected && MapObjectTypesNeedToChoose.Contains(view.ObjectTypeId))
        {
            if (DontDragToPosition)
            {
                DoCompleteAction();
            }
            else
            {
                Vector2F position;
                if (MapObjectsPosition.TryGetValue(view.ObjectTypeId, out position))
                {
                    view.DragComponent.HardChangePostion(position);
                }
                DoCompleteAction();
            }
        }
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalOnMapObjectChangedSelect.RemoveListener(OnSelectBuilding);
        base.DoCompleteAction(isCancel);
    }

    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }
        foreach (Id<IMapObjectType> mapObjectType in MapObjectTypesNeedToChoose)
        {
            foreach (MapObjectView mapObjectView in jGameManager.CurrentCityMapView.Objects)
            {
                // Views with a null model are skipped so the type comparison never dereferences
                // null. Here the type comes from the model, while OnSelectBuilding reads it from
                // the view.
                if (mapObjectView.MapObjectModel != null && mapObjectView.MapObjectModel.ObjectTypeID == mapObjectType
                    && mapObjectView.SelectComponent.IsSelected)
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
        // Removing first avoids a double subscription if Activate is called again.
        jSignalOnMapObjectChangedSelect.RemoveListener(OnSelectBuilding);
        jSignalOnMapObjectChangedSelect.AddListener(OnSelectBuilding);
    }

   
    
}
