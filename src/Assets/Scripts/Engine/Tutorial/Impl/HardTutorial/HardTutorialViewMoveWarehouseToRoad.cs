/*
 * Builds the tutorial step in which the player moves the Town warehouse to a marked build place,
 * and does nothing for any other step type. Three actions are appended to ActionsToDoList in turn:
 * choose the warehouse, drag it toward the highlighted build place, and confirm the build. The
 * warehouse view is looked up once and captured by every action and closure. The build-place
 * marker is shown when the first action completes and hidden when the confirm action completes.
 * The HUD and confirm-panel buttons are switched off for the whole step, and only the confirm
 * panel's BuildButton is switched back on.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using strange.extensions.injector.api;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewMoveWarehouseToRoad : HardTutorialView
    {
        [Inject]
        public IConstructionController jConstructionController { get; set; }
        
        public override void OnTutorialStepStarted(StepType stepType, System.Action onComplete)
        {
            // Any other step returns before the base method is called, so nothing here is set up
            // for it.
            if (stepType != StepType.MoveWarehouseToRoad)
            {
                return;
            }

            base.OnTutorialStepStarted(stepType, onComplete);

            var hudView = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<HudView>();
            
            // Nothing in this method switches the HUD controls back on.
            hudView.SetButtonsAndTogglesEnabled(false);            
           
            //Make move warehouse panel
            var warehouse = FindWarehouse();

            // The first action marks the warehouse as the only building to choose, restricts the
            // choice to the Town sector, and leaves the warehouse as the only building whose
            // collider stays active.
            var actionMoveWarehouseToTheRoad = this.jInjectionBinder.GetInstance<TutorialActionChooseBuilding>();
            actionMoveWarehouseToTheRoad.Init(warehouse.gameObject, true);
            actionMoveWarehouseToTheRoad.MapObjectTypesNeedToChoose.Add(warehouse.ObjectTypeId);
            actionMoveWarehouseToTheRoad.SectorID = AllaVex.GameLogic.BuildingSystem.City.Models.Api.BusinessSectorsTypes.Town;
            actionMoveWarehouseToTheRoad.DontDragToPosition = false;
            actionMoveWarehouseToTheRoad.NeedDisableBuildingsColliders = true;
            actionMoveWarehouseToTheRoad.PermittedColliderBuilding = warehouse;
            actionMoveWarehouseToTheRoad.SetReplic("TUTORIAL_REPLIC_MOVE_WAREHOUSE",  ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt,  false);
            // The camera is aimed at a position computed from the warehouse model.
            actionMoveWarehouseToTheRoad.SetCamera(GetProperPositionForBuilding(warehouse.MapObjectModel), 0.3f, 2f);
            actionMoveWarehouseToTheRoad.IsNeedToLockSwipe = true;

            // When the choice completes, two world positions are computed for the same Town cell
            // and warehouse footprint. The second call also passes 70f. ShowBuildPlace creates the
            // marker that the next action uses as its drag target.
            actionMoveWarehouseToTheRoad.OnComplete += () =>
            {
                var sectorPosition = BusinessSectorExtensions.GetBusinessSectorId(AllaVex.GameLogic.BuildingSystem.City.Models.Api.BusinessSectorsTypes.Town);
                var targetBuildPosition = GetWorldPostionFor(sectorPosition, TutorialConst.WarehousePos, warehouse.MapObjectModel.Dimensions);
                var targetBuildPosition2 = GetWorldPostionFor(sectorPosition, TutorialConst.WarehousePos, warehouse.MapObjectModel.Dimensions, 70f);
                this.jTutorialViewSharedControls.TutorialMapObjects.ShowBuildPlace(targetBuildPosition, targetBuildPosition2, warehouse.MapObjectModel.Dimensions);
            };
            ActionsToDoList.Add(actionMoveWarehouseToTheRoad);
            
            //make start move panel
            TutorialActionStartPlaceBuilding actionStartMovingWarehouse = jInjectionBinder.GetInstance<TutorialActionStartPlaceBuilding>();
            // The drag pointer points at the shared build-place object, offset 100 units up on the
            // y axis.
            VeilParams veilParams = new VeilParams {PointerMode = PointerMode.Drag, DragTargetObject = jTutorialViewSharedControls.TutorialMapObjects.GameObjectBuildPlace, OffsetMax = new Vector2(0, 100f)};
            actionStartMovingWarehouse.IsNeedToLockSwipe = true;
            // Passing a lambda means CurrentSelectedObjectView is read when the action calls it,
            // not while the step is being set up, before anything is selected.
            actionStartMovingWarehouse.Init(() => jGameManager.CurrentSelectedObjectView.gameObject, true, veilParams);
            actionStartMovingWarehouse.NeedDisableBuildingsColliders = true;
            actionStartMovingWarehouse.PermittedColliderBuilding = warehouse;
            actionStartMovingWarehouse.IsLookerCollidersActive = false;
            ActionsToDoList.Add(actionStartMovingWarehouse);
            
            // The confirm panel's buttons start out disabled. OnActivate below switches
            // BuildButton back on only once this action becomes active.
            var constructConfirm = UIManager.GetPanel<ConstractConfirmPanelView>();
            constructConfirm.SetButtonsAndTogglesEnabled(false);
            TutorialActionConfirmBuildBuilding actionConfirmBuildBuilding = jInjectionBinder.GetInstance<TutorialActionConfirmBuildBuilding>();
            actionConfirmBuildBuilding.Init(jTutorialViewSharedControls.ConfirmBuildButton.gameObject, true);
            actionConfirmBuildBuilding.NeedDisableBuildingsColliders = true;
            actionConfirmBuildBuilding.PermittedColliderBuilding = warehouse;
            actionConfirmBuildBuilding.IsLookerCollidersActive = false;
            actionConfirmBuildBuilding.IsNeedToLockSwipe = true;
            actionConfirmBuildBuilding.MapObjectTypesNeedToBuild.Add(warehouse.ObjectTypeId);
            actionConfirmBuildBuilding.SectorID = BusinessSectorsTypes.Town;
            actionConfirmBuildBuilding.OnActivate += () => constructConfirm.BuildButton.enabled = true;
            
            // After the build is confirmed, the marker is hidden and the warehouse's MeshCollider
            // is switched off. The warehouse is also deselected, so it no longer takes input.
            actionConfirmBuildBuilding.OnComplete += () =>
            {
                jTutorialViewSharedControls.TutorialMapObjects.Hide();
                warehouse.gameObject.GetComponent<MeshCollider>().enabled = false;
                warehouse.SelectComponent.ChangeSelect(false);
            };
            ActionsToDoList.Add(actionConfirmBuildBuilding); 
            // This is called only after all three actions are in the list.
            ActionCompletedCallback();
        }
        
        /// <summary>
        /// Looks up the warehouse view in the Town sector.
        /// </summary>
        private MapObjectView FindWarehouse() 
        {
            return FindMapObjectView(BusinessSectorsTypes.Town, MapObjectintTypes.Warehouse);
        }
    }
}
