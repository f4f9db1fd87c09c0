/*
 * Tutorial step that completes when the player selects a building of any type in
 * MapObjectTypesNeedToChoose. On activation it listens for selection changes. On a matching
 * selection it may snap the building to a position configured for its type before completing. It
 * counts as already done if such a building in the action's sector is selected before activation.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    using GameLogic.BuildingSystem.City.Models.Api;
    using System.Collections.Generic;
    using Assets.LanraRa.UI.Core;
    using Assets.LanraRa.Utilities;
    using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
    using Assets.Scripts.Engine.BuildingSystem.CityMap;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
    using GameLogic.BuildingSystem.CityMap.Models.Api;
    using GameLogic.BuildingSystem.MapObjects.Api;
    using UnityEngine;

    public class TutorialActionChooseBuilding : TutorialAction
    {
        /// <summary>
        /// When true, a matching selection completes the action without moving the building.
        /// </summary>
        public bool DontDragToPosition;
        public List<Id<IMapObjectType>> MapObjectTypesNeedToChoose = new List<Id<IMapObjectType>>();
        /// <summary>
        /// Target position per building type; types without an entry stay where they are.
        /// </summary>
        public Dictionary<Id<IMapObjectType>, Vector2F> MapObjectsPosition = new Dictionary<Id<IMapObjectType>, Vector2F>(); 

        [Inject]
        public SignalOnMapObjectChangedSelect jSignalOnMapObjectChangedSelect { get; set; }

        public void OnSelectBuilding(MapObjectView view, bool isSelected)
        {
            // Deselection events and types outside the list are ignored.
            if (isSelected && MapObjectTypesNeedToChoose.Contains(view.ObjectTypeId))
            {
                if (DontDragToPosition)
                {
                    DoCompleteAction();
                }
                else
                {
                    Vector2F position;
                    // A type missing from the dictionary skips the move but still completes the
                    // action.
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
            // Unsubscribed before the base completion, so later selections no longer reach this
            // action.
            jSignalOnMapObjectChangedSelect.RemoveListener(OnSelectBuilding);
            base.DoCompleteAction(isCancel);
        }

        /// <summary>
        /// Check if a building of a required type is already selected.
        /// </summary>
        /// <returns>Return is such a building selected.</returns>
        public override bool PreActivateIsCompletedCheck()
        {
            // The parent dependency is checked before the selection scan.
            if (ParentFunc != null && ParentFunc())
            {
                return true;
            }
            
            foreach (var mapObjectTypeNeedToCreate in MapObjectTypesNeedToChoose)
            {
                foreach (var mapObject in jGameManager.GetMapView(SectorID.GetBusinessSectorId()).Objects)
                {
                    // Both IDs are cast to Id<IMapObjectType> before comparing; entries whose
                    // MapObjectModel is null are skipped.
                    if (mapObject.MapObjectModel != null &&
                        (Id<IMapObjectType>)mapObject.MapObjectModel.ObjectTypeID == (Id<IMapObjectType>)mapObjectTypeNeedToCreate &&
                        mapObject.SelectComponent.IsSelected)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override void Activate()
        {
            base.Activate();
            // Removing before adding avoids a duplicate handler if Activate runs more than once.
            jSignalOnMapObjectChangedSelect.RemoveListener(OnSelectBuilding);
            jSignalOnMapObjectChangedSelect.AddListener(OnSelectBuilding);
        }
    }
}
