/*
 * Places and moves buildings on the city grid. A long tap or a create request turns build mode on,
 * and a selection fixes which model and view are being edited. Dragging then reports new positions
 * through a signal, and confirm or cancel either commits the move, mounts the new object, or
 * discards it. SelectedModel, SelectedObjectView, IsCurrentlySelectObject and IsBuildNewBuilding
 * are shared state: OnSelectMapObject fills them and DeselectObject clears them, so confirm and
 * cancel rely on an earlier selection. For a new object, the start position is found by a square
 * spiral search outward from the point under the camera.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem
{
    public class BuildingConstructor : BaseConstructor
    {
        [Inject] public IBuildSettings jBuildSettings { get; set; }
        [Inject] public Assets.Scripts.Engine.BuildingSystem.MapObjects.Components.SignalMapObjectChangeSelect jSignalMapObjectChangeSelect { get; set; }

        [Inject] public CityMap.Controllers.SignalMoveMapObjectView SignalMoveMapObjectView { get; set; }

        public override IMapObject SelectedModel { get; set; }
        public override MapObjectView SelectedObjectView { get; set; }
        public override bool IsCurrentlySelectObject { get; set; }

        /// <summary>
        /// Setting the flag re-runs OnSelectMapObject with the view the GameManager currently has
        /// selected, so enabling the mode can adopt an already selected object. The state signal
        /// reports false whenever no view is selected, whatever value was assigned.
        /// </summary>
        public override bool IsBuildModeEnabled
        {
            get { return _isBuildModeEnabled; }
            set
            {
                _isBuildModeEnabled = value;
                OnSelectMapObject(GameManager.CurrentSelectedObjectView, true);
                if (GameManager.CurrentSelectedObjectView == null)
                    jSignalOnConstructControllerChangeState.Dispatch(false);
                else
                    jSignalOnConstructControllerChangeState.Dispatch(_isBuildModeEnabled);
            }
        }

        public override bool IsBuildNewBuilding { get; protected set; }

        public override bool IsAreaFree
        {
            get
            {
                if (SelectedModel == null || SelectedObjectView == null) return false;
                // The edited model is ignored so the cells it occupies at its old position do not
                // block its own new position.
                var ignore = new List<IMapObject> {SelectedModel};
                // Uses the drag component's pending position, not the model's committed
                // MapPosition.
                var finalPosition = SelectedObjectView.DragComponent.NewPosition.ToVector2F();
                // All three checks must pass: no other object in the grid rectangle, no farm
                // obstacles in the model's sector, and tutorial approval of the spot.
                return SelectedModel != null && SelectedObjectView != null 
                    && CityMap.CityGrid.AreaIsFree(finalPosition, SelectedModel.Dimensions, ignore) 
                    && ObstacleController.IsFarmBuildingFreeOfObstacles(finalPosition, SelectedModel.SectorId)
                    && jHardTutorial.IsBuildingApprovedByTutorial(finalPosition);
            }
        }

        /// <summary>
        /// Entry point for a long press on a map object; a long enough press selects the object and
        /// turns build mode on.
        /// </summary>
        public virtual void OnLongTap(int time, MapObjectView pressedObject)
        {
            // While the tutorial is unfinished, long taps are honoured only during the
            // MoveWarehouseToRoad step.
            if (!jHardTutorial.IsTutorialCompleted && jHardTutorial.CurrentStep != TutorialAndHintsSystem.HardTutorial.StepType.MoveWarehouseToRoad)
                return;
            
            if(!pressedObject.IsMovable) return;
            
            // A press shorter than LongTouchDuration is ignored when something is already
            // selected, and it also falls through the next check. For example, with a duration of
            // 500 a press of 300 does nothing and a press of 500 selects.
            if(time < jBuildSettings.LongTouchDuration && IsCurrentlySelectObject) return;
            
            if (time >= jBuildSettings.LongTouchDuration)
            {
                jSignalMapObjectChangeSelect.Dispatch(pressedObject.MapId, true);
                IsBuildModeEnabled = true;
            }
        }

        /// <summary>
        /// Only acts in build mode. It asks the signal's handler to put the object on the map,
        /// passing a callback.
        /// </summary>
        private void SetMapObjectAndSelectIt(IMapObject mapObject)
        {
            if (IsBuildModeEnabled)
            {
                var mapPosition = GetPreferMapPosition();
                // The position update, view lookup, selection and state signal all run inside the
                // callback. They therefore happen only when the signal's handler invokes it.
                SignalOnMapObjectSettedOnMap.Dispatch(mapPosition, mapObject,
                    () =>
                    {
                        mapObject.MapPosition = mapPosition;
                        SelectedObjectView = GameManager.GetMapView(mapObject.SectorId).GetMapObjectById(mapObject.MapID);
                        SelectedModel = mapObject;
                        SelectObjectById(mapObject.MapID);
                        jSignalOnConstructControllerChangeState.Dispatch(true);
                    });
            }
        }

        /// <summary>
        /// Достаем предпочтительную позицию для объекта, учитывая позицию камеры
        /// </summary>
        /// <param name="position">позиция камеры, задана по умолчанию</param>
        /// <returns>позицию в координатах карты</returns>
        private Vector2F GetPreferMapPosition(Vector3F position = new Vector3F())
        {
            //Получаем предпочтительную позицию камеры в координатах карты
            Vector3 screenPosition = position != Vector3F.Zero ? position.ToVector3() : Camera.main.WorldToScreenPoint(GameManager.CurrentCamera.Position.ToVector3());
            // The screen point of the camera position is raycast onto the ground; a hit point of
            // exactly zero is treated as a miss.
            RaycastHit hit = RaycastGround(screenPosition.ToVector3F());
            if (hit.point != Vector3.zero)
            {
                //Позиция в координатах карты в которой мы вычислили что стоит сделать область
                Vector2F mapPosition = GameManager.GetMapView(SelectedModel.SectorId).ConvertToMapPosition(hit.point);

                //Проверяем на выход от нижней и левой стен
                if (mapPosition.X < 0) mapPosition.X = 0;
                // Clamps the rectangle inside the grid. For example, on a 50-wide grid an object 3
                // wide at X 49 gives 49+3 >= 50, so X becomes 47.
                if (mapPosition.Y < 0) mapPosition.Y = 0;
                //Проверяем на выход от верхней и от правой стен
                if (mapPosition.X + SelectedModel.Dimensions.intX >= CityMap.CityGrid.Width)
                    mapPosition.X = CityMap.CityGrid.Width - SelectedModel.Dimensions.intX;
                if (mapPosition.Y + SelectedModel.Dimensions.intY >= CityMap.CityGrid.Height)
                    mapPosition.Y = CityMap.CityGrid.Height - SelectedModel.Dimensions.intY;
                //Создаем фильтр непроверяемых объектов
                List<IMapObject> ignore = new List<IMapObject> {SelectedModel};
                //Получаем флаг свободности области
                bool sectorFree = CityMap.CityGrid.AreaIsFree(mapPosition, SelectedModel.Dimensions, ignore);
                //Если область свободна то возвращаем её
                if (sectorFree) return mapPosition;

                // The four directions left, up, right and down are rotated by SideStep so
                // consecutive sides turn through them.
                Queue<Vector2F> steps = new Queue<Vector2F>();
                steps.Enqueue(new Vector2F(-1, 0));
                steps.Enqueue(new Vector2F(0, 1));
                steps.Enqueue(new Vector2F(1, 0));
                steps.Enqueue(new Vector2F(0, -1));
                //Определяем стартовую точку на грани карты по которой мы будем проходить кольцом
                Vector2F counter = mapPosition;
                // Each ring walks two sides of length i. From (10,10) this tries (9,10), then
                // (9,11), then (10,11), (11,11), (11,10), (11,9), and so on, forming a square
                // spiral.
                for (int i = 1; i < CityMap.MapSize.Width; i++)
                {
                    //Осмотр с левой и верхней гранями
                    Vector2F returnValue;
                    if (SideStep(i, steps, ref counter, ignore, out returnValue)) return returnValue;
                    //Проверка с правой и нижней гранями
                    if (SideStep(i, steps, ref counter, ignore, out returnValue)) return returnValue;
                    //Подготвливаем точку для входа в новый круг
                    if (counter.X < 0) counter.X = 0;
                    // Re-clamping the walking point before the next ring keeps the spiral from
                    // drifting off the grid.
                    if (counter.Y < 0) counter.Y = 0;
                    if (counter.X + SelectedModel.Dimensions.intX >= CityMap.CityGrid.Width)
                        counter.X = CityMap.CityGrid.Width - SelectedModel.Dimensions.intX;
                    if (counter.Y + SelectedModel.Dimensions.intY >= CityMap.CityGrid.Height)
                        counter.Y = CityMap.CityGrid.Height - SelectedModel.Dimensions.intY;
                }
                // When no free area is found within the ring limit, the clamped position is
                // returned even though it is occupied.
                return mapPosition;
            }
            // With no ground hit, the centre of the map is used, e.g. (20,15) on a 40 by 30 map.
            return new Vector2F(CityMap.MapSize.Width/2f, CityMap.MapSize.Height/2f);//в случае краша физической системы отдаем координаты центра карты

        }

        /// <summary>
        /// Проверяет точки выстраиваясь в круг и определяет есть ли точки в которые можно поместить объект
        /// </summary>
        /// <param name="stepIndex">Длина стороны круга</param>
        /// <param name="steps">Шаги для круга</param>
        /// <param name="currentPoint">Стартовая точка прохода круга</param>
        /// <param name="filter">неучитываемые объекты при проверке</param>
        /// <param name="preferMapPosition">Предоставляемая позиция для расположения объекта</param>
        /// <returns>true если был найден подходящий кусок карты</returns>
        private bool SideStep(int stepIndex, Queue<Vector2F> steps, ref Vector2F currentPoint, List<IMapObject> filter, out Vector2F preferMapPosition)
        {
            // Walks stepIndex cells in the direction at the head of the queue, moving currentPoint
            // by reference so the next side continues from where this one ended.
            for (int i = 0; i < stepIndex; i++)
            {
                var step = steps.Peek();
                currentPoint = currentPoint + step;
                //Если точка не в карте то двигаемся дальше до тех пор пока не зайдем в карту
                if (!CityMap.CityGrid.IsPositionCorrect(currentPoint.intX, currentPoint.intY)) continue;
                //Если точка в карте
                bool sectorFree = CityMap.CityGrid.AreaIsFree(currentPoint, SelectedModel.Dimensions, filter);
                if (!sectorFree) continue; //Если сектор не свободен то продолжаем поиск
                else
                {
                    preferMapPosition = currentPoint; //Если точка свободна выходим
                    return true;
                }
            }
            // The direction is rotated only after a whole side fails. On success the method
            // returns before rotating, which ends the search anyway.
            steps.Enqueue(steps.Dequeue());
            // The (-1,-1) value is only a filler for the out parameter; callers read it only when
            // true is returned.
            preferMapPosition = new Vector2F(-1, -1);
            return false;
        }


        private void SelectObjectById(Id<IMapObject> id)
        {
            jSignalMapObjectChangeSelect.Dispatch(id, true);
        }

        /// <summary>
        /// Only in build mode does this forward a drag position, together with the selected model,
        /// to the move signal.
        /// </summary>
        public void PremoveMapObject(Vector2F newPosition)
        {
            if (IsBuildModeEnabled)
                SignalMoveMapObjectView.Dispatch(newPosition, SelectedModel);
        }

        /// <summary>
        /// Commits the edit: an existing object is moved from its drag start to its drag end, while
        /// a new one is mounted at the drag end. Both paths need SelectedObjectView to be set,
        /// because DeselectObject reads it.
        /// </summary>
        public override void ConfirmChangeObject()
        {
            if (!IsBuildNewBuilding)
            {
                CityMap.MoveMapObject(SelectedObjectView.DragComponent.OldPosition.ToVector2F(),
                    SelectedObjectView.DragComponent.NewPosition.ToVector2F(), SelectedModel.MapID);
                IsBuildNewBuilding = false;
                DeselectObject();
            }
            else
            {
                CityMap.MountObject(SelectedModel, SelectedObjectView.DragComponent.NewPosition.ToVector2F());
                IsBuildNewBuilding = false;
                DeselectObject();
                // Build mode is switched off after deselecting, so the setter's OnSelectMapObject
                // call and its state signal see an empty selection.
                IsBuildModeEnabled = false;
                return;
            }
            IsBuildModeEnabled = false;
        }

        /// <summary>
        /// Reverts the edit. An existing object is moved back to its drag start, which is passed as
        /// both positions. A new object's view is removed and the model is freed. Without a
        /// selected model nothing happens, and build mode is not changed.
        /// </summary>
        public override void CancelChangeObject()
        {
            if (SelectedModel == null) return;
            if (!IsBuildNewBuilding)
            {
                // With no view, an existing object is not moved back or deselected, but build mode
                // is still switched off below.
                if (SelectedObjectView)
                {
                    var map = GameManager.GetMap(SelectedModel.SectorId);
                    map.MoveMapObject(SelectedObjectView.DragComponent.OldPosition.ToVector2F(),
                        SelectedObjectView.DragComponent.OldPosition.ToVector2F(), SelectedModel.MapID);
                    IsBuildNewBuilding = false;
                    DeselectObject();
                }
            }
            else
            {
                jSignalRemoveMapObjectView.Dispatch(SelectedModel);
                SelectedModel.FreeObject();
                DeselectObject();
                IsBuildNewBuilding = false;
            }
            IsBuildModeEnabled = false;
        }

        /// <summary>
        /// Refuses while a new object is already being placed. Otherwise it builds the model for
        /// the requested type and sector and starts placing it.
        /// </summary>
        public override bool CreateMapObject(Id<IMapObjectType> id, Id<City.Models.Api.IBusinessSector> sectorID, Vector3F position = new Vector3F())
        {
            if (!IsBuildNewBuilding)
            {
                var model = MapObjectsGenerator.GetMapObjectModel(id, 0);
                // The shared MapId is decremented before use, so each new object gets a distinct
                // id counting downward, e.g. -3 then -4. OnSelectMapObject treats positive ids as
                // already existing objects.
                MapId = new Id<IMapObject>(MapId.Value - 1);
                model.MapID = MapId;
                model.SectorId = sectorID;
                // SelectedModel is set before build mode is enabled because GetPreferMapPosition,
                // reached through SetMapObjectAndSelectIt, reads its sector and dimensions.
                SelectedModel = model;
                IsBuildModeEnabled = true;
                // Set after enabling build mode, because the setter's OnSelectMapObject call can
                // clear this flag.
                IsBuildNewBuilding = true;
                SetMapObjectAndSelectIt(model);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The deselect signal is sent before the fields are cleared, because it needs the view's
        /// MapId.
        /// </summary>
        private void DeselectObject()
        {
            jSignalMapObjectChangeSelect.Dispatch(SelectedObjectView.MapId, false);
            SelectedModel = null;
            SelectedObjectView = null;
            IsCurrentlySelectObject = false;
        }

        /// <summary>
        /// The first selection made in build mode wins. Later ones are ignored until DeselectObject
        /// resets IsCurrentlySelectObject.
        /// </summary>
        public override void OnSelectMapObject(MapObjectView view, bool isSelected)
        {
            if (IsBuildModeEnabled && !IsCurrentlySelectObject)
            {
                if (isSelected)
                {
                    if (view != null)
                    {
                        IsCurrentlySelectObject = true;
                        SelectedObjectView = view;
                        SelectedModel = view.MapObjectModel;
                    }

                    // A model with a positive id already exists on the map, so the edit is treated
                    // as a move rather than a new building.
                    if (SelectedModel != null && SelectedModel.MapID.Value > 0)
                        IsBuildNewBuilding = false;
                }
            }
        }
    }
}
